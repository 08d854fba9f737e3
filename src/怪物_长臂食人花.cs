/*
 * Draws a line between Point1 and Point2 every FixedUpdate, and in the editor while the object is
 * selected. Point2's parent follows the player's height, clamped to 5.68–8.52, except while the
 * cooldown tween Cd runs. 设置可以运动的CD ignores calls during an active cooldown, and completion clears
 * Cd.
 */
using UnityEngine;
using DG.Tweening;


public class 怪物_长臂食人花 : MonoBehaviour
{



    public Transform Point1, Point2;

    public LineRenderer line;

    private void FixedUpdate()
    {

        DrawLine();
    }
    private void OnDrawGizmosSelected()
    {
        DrawLine();
    }

    private Tweener Cd;
    public void 头的高度相同() {
        if (Cd == null)
        {
            Point2.parent.position = new Vector3(Point2.parent.position.x, Mathf.Clamp(GameCenter.instance.GetPlayer.transform.position.y, 5.68f, 8.52f), Point2.parent.position.z);
        }
    }
    public void 设置可以运动的CD(float time) {
        if (Cd == null)
        {
            float progress = 0;
            // The tweened progress value serves only as a timer.
            Cd = DOTween.To(() => progress, X => progress = X, 1, time);
            Cd.OnComplete(() => { Cd = null; });
        }
    }
    public void DrawLine()
    {
        line.SetPosition(0, Point1.position);
        line.SetPosition(1, Point2.position);
    }

}
