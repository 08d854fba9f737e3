/*
 * Drives one brick tile through string-parameterized handlers that share state with its Traps
 * companion in myself. Contact handlers compare the player's position with the brick, then bump,
 * break, move or spawn prefabs and cancel the player's jump. Judge_碰到Trigger latches Stop and
 * IsUse, which ends the update-driven bobbing and blocks the once-only move and start tween.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Globalization;

public class Traps_砖块 : MonoBehaviour
{
    public Traps myself;
    /// <summary>
    /// Bob direction for OnUpdate_上下来回, flipped to -1 or 1 as time leaves its range.
    /// </summary>
    float sign = 1f;
    public float time = 0;
    public SpriteRenderer spriter;

    #region 动画
    /// <summary>
    /// Without a collider or player the lifted nullable comparison is false, so this returns false.
    /// </summary>
    public bool Judge_人在砖块下方(float Offset_PosY)
    {
        if (myself.HealthCollider?.player?.HeadPos.position.y < transform.position.y + Offset_PosY)
        {
            return true;
        }
        return false;
    }
    public bool Judge_人在砖块上方(float Offset_PosY)
    {
        if (myself.HealthCollider?.player?.transform.position.y > transform.position.y + Offset_PosY)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// IsUse is set before moving, so only the first Player contact acts.
    /// </summary>
    public void Ontrigger_移动(string Direction)
    {
        if (myself.HealthCollider != null && !myself.IsUse)
        {
            if (myself.HealthCollider.CompareTag("Player"))
            {
                myself.IsUse = true;
                myself.Animation_移动(Direction);
            }
        }
    }
    /// <summary>
    /// Hight_Time goes unchanged to the Traps bump animation; OnTrigger_砖块破碎 passes "1.4,0.3" here.
    /// </summary>
    public void OnTrigger_上顶(string Hight_Time)
    {
        myself.Animation_上顶(Hight_Time);
        myself.HealthCollider?.player?.CancelJump();
        MasterAudio.PlaySound("马里奥顶问号");
    }
    public void OnTrigger_砖块破碎()
    {
        if (myself.HealthCollider?.player?.HeadPos.position.y < transform.position.y)
        {
            // Size 1.2 or more breaks the brick, and the jump is cancelled only up to 1.6; smaller
            // players just bump it.
            if (myself.HealthCollider?.player?.Size >= 1.2f)
            {
                砖块破碎();
                if (myself.HealthCollider.player.Size <= 1.6)
                {
                    myself.HealthCollider.player.CancelJump();
                    return;
                }
            }
            else
            {
                OnTrigger_上顶("1.4,0.3");
            }
        }
    }
    public void 砖块破碎()
    {
        Instantiate(GameCenter.instance.AllPrefab["Fx_砖块坏"], transform.position, transform.rotation);
        GameCenter.instance.MyDestroy(gameObject);
    }
    /// <summary>
    /// Direction is an x,y,z speed per second applied in local space, e.g. "0,2,0" moves 2 units
    /// per second along the brick's up axis.
    /// </summary>
    public void 通用_OnTriggerStay_进入移动(string Direction)
    {
        string[] Dirction = Direction.Split(',');
        transform.Translate(new Vector3(float.Parse(Dirction[0], CultureInfo.InvariantCulture), float.Parse(Dirction[1], CultureInfo.InvariantCulture), float.Parse(Dirction[2], CultureInfo.InvariantCulture)) * Time.deltaTime);
    }
    /// <summary>
    /// Thing is "item,replacement" and needs a comma; item is a prefab key, empty for none, or a
    /// min:max range.
    /// </summary>
    public void OnTrigger_砖块问号(string Thing)
    {
        string[] AllThings = Thing.Split(',');
        string ThingNAme = AllThings[0];
        //随机生成某个范围//
        if (AllThings[0].Contains(":"))
        {
            string[] AllRefer = AllThings[0].Split(':');
            // Integer Random.Range excludes the maximum, so "3:6" takes entry 3, 4 or 5 in
            // AllPrefab's enumeration order.
            int refer = Random.Range(int.Parse(AllRefer[0]), int.Parse(AllRefer[1]));
            int i = 0;
            foreach (var AllThing in GameCenter.instance.AllPrefab)
            {
                if (i == refer)
                {
                    ThingNAme = AllThing.Value.name;
                    break;
                }
                i++;
            }
        }

        if (myself.HealthCollider?.player?.HeadPos.position.y < transform.position.y)
        {
            if (AllThings[0].Length > 0)
            {
                GameObject go = Instantiate(GameCenter.instance.AllPrefab[ThingNAme]);
                go.transform.position = transform.position;
            }
            myself.HealthCollider.player?.CancelJump();
            if (AllThings[1].Length > 0)
            {
                // The replacement prefab gets myself.transmit before this brick goes to MyDestroy.
                myself.Spawobj = Instantiate(GameCenter.instance.AllPrefab[AllThings[1]], transform.position, transform.rotation);
                myself.Spawobj.GetComponent<Traps>().通用_Any_传递(myself.transmit);
            }
            GameCenter.instance.MyDestroy(gameObject);
        }
    }
    #endregion

    #region 方法
    /// <summary>
    /// Default "0,1.5,1": move 1.5 units along local up in 1 second, back in 1, looping; both
    /// targets are fixed at call time.
    /// </summary>
    public void OnStart_上下来回(string Information)
    {
        if (!myself.IsUse)
        {
            if (Information.Length <= 0)
            {
                Information = "0,1.5,1";
            }
            string[] AllInformation = Information.Split(',');
            float PosX = float.Parse(AllInformation[0], CultureInfo.InvariantCulture);
            float PosY = float.Parse(AllInformation[1], CultureInfo.InvariantCulture);
            float SecondDown = float.Parse(AllInformation[2], CultureInfo.InvariantCulture);
            DOTween.Sequence().Append(transform.DOLocalMove(transform.localPosition + transform.localRotation * new Vector3(PosX, PosY), SecondDown).SetEase(Ease.InOutQuad))
                .Append(transform.DOLocalMove(transform.localPosition, SecondDown).SetEase  (Ease.InOutQuad)).SetLoops(-1);
        }
    }
    /// <summary>
    /// Default "1,3": rise at 1 unit per second for about 3 seconds, then fall for about 3;
    /// reversal is checked before moving, so time overshoots by up to a frame.
    /// </summary>
    public void OnUpdate_上下来回(string Information)
    {
        if (!myself.Stop)
        {
            if (Information.Length <= 0)
            {
                Information = "1,3";
            }
            string[] AllInformation = Information.Split(',');
            float Force = float.Parse(AllInformation[0], CultureInfo.InvariantCulture);
            float AccomplishTime = float.Parse(AllInformation[1], CultureInfo.InvariantCulture);
            if (time > AccomplishTime)
            {
                sign = -1;
            }
            else if (time < 0)
            {
                sign = 1;
            }
            transform.Translate(new Vector3(0, Force * sign * Time.deltaTime, 0));
            time += Time.deltaTime * sign;
        }
    }
    #endregion

    #region 判断
    public void Judge_碰到Trigger()
    {
        if (myself.TransformCollider.CompareTag("Trigger"))
        {
            myself.Stop = true;
            myself.IsUse = true;
        }
    }
    #endregion

    #region 功能
    public void Istrigger_出现()
    {
        spriter.color = Color.white;
    }
    #endregion
}
