/*
 * Handles a stomp on this monster through its Traps_怪物 and that component's Traps state.
 * Information is "minSize,factor" (default "1,-1"). A player larger than minSize bounces and deals
 * factor×(Size−1)×20, so Size 2 gives -20. Smaller players only bounce.
 */
using UnityEngine;
using System.Globalization;
using DG.Tweening;
using UnityEngine.Events;

public class 怪物_板栗 : MonoBehaviour
{
    public Traps_怪物 myself;
    public void 板栗_ImPact_被踩头(string Information)
    {
        if (Information.Length <= 0)
        {
            Information = "1,-1";
        }
        var values = Information.Split(',');
        if (myself.myself.HealthCollider?.player?.Size > float.Parse(values[0], CultureInfo.InvariantCulture))
        {
            float Scale_y = 0;
            myself.myself.HealthCollider.player.Mini_Jump();
            // Squash and stun only when Dodelta returns a positive value. Calling 通用_渡渡鸟 once now
            // and once after 1s restores the earlier state, together with the original y scale
            // saved beforehand.
            if (myself.myself.MyHealth.Dodelta(float.Parse(values[1], CultureInfo.InvariantCulture) * (myself.myself.HealthCollider.player.Size - 1) * 20) > 0)
            {

                Scale_y = transform.localScale.y;
                transform.DOScaleY(0.2f, 0.1f);
                myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
                myself.通用_渡渡鸟();
                DOTween.Sequence().AppendInterval(1f).AppendCallback(
                    () =>
                    {
                        transform.DOScaleY(Scale_y, 0.2f);
                        myself.通用_渡渡鸟();
                        myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
                    }
                    );
            }
        }
        else
        {
            myself.myself.HealthCollider?.player?.Mini_Jump();
        }
        return;
    }
}
