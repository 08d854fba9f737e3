/*
 * Provides the movement, damage, death, wall-turning and player-reaction behaviours of a monster,
 * with its shared state held in the Traps component referenced by myself. The per-frame movers
 * read myself.WalkSpeed and myself.Stop, and 通用_设置移速 and the two turning methods write WalkSpeed.
 * 通用_渡渡鸟 flips DuDuBird, myself.Stop and the impact collider together, and the two damage methods
 * do nothing while DuDuBird is true. OnUpdate_start_折返获取Scale must run before either turning
 * method, because they rebuild localScale from defaultSize.
 */
using Siccity.Callback;
using System;
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using DarkTonic.MasterAudio;


public class Traps_怪物 : MonoBehaviour
{
    /// <summary>
    /// Shared monster state (speed, stop flag, colliders, health, rigidbody, events) that most
    /// methods here read or write.
    /// </summary>
    public Traps myself;

    /// <summary>
    /// While true, neither damage method hurts the player.
    /// </summary>
    public bool DuDuBird;

    /// <summary>
    /// Captured by OnUpdate_start_折返获取Scale; until then it is Vector3.zero, and a turning method
    /// would set the scale to zero.
    /// </summary>
    private Vector3 defaultSize;

    private Vector2 direction;

    private float angle;

    public float FaceDirection;

    public void OnStart_上下来回(string Information)
    {
        if (Information.Length <= 0)
        {
            Information = "0,1.5,1";
        }
        // Expects three invariant-culture floats: an x and y offset in the object's local rotation
        // frame, then the duration of each leg. Fewer parts throws when the array is indexed.
        var infomations = Information.Split(',');
        Sequence q = DOTween.Sequence();
        // Both targets are computed now from the starting localPosition, so the second leg returns
        // to the start. With the default, it moves 1.5 along its rotated up over 1s and then comes
        // back over 1s.
        q.Append(
             transform.DOLocalMove(transform.localPosition + transform.localRotation * new Vector3(float.Parse(infomations[0], CultureInfo.InvariantCulture), float.Parse(infomations[1], CultureInfo.InvariantCulture), 0), float.Parse(infomations[2], CultureInfo.InvariantCulture), false)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // After the outbound leg the x scale is made negative, flipping the sprite.
                transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            })).Append(transform.DOLocalMove(transform.localPosition, float.Parse(infomations[2], CultureInfo.InvariantCulture), false)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // After the return leg the x scale becomes positive again, and the whole sequence
                // loops forever.
                transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            })).SetLoops(-1);
    }
    public void 通用_Update_移动()
    {
        if (!myself.Stop)

        {
            // Translate uses local space, so a rotated monster moves along its own axes.
            transform.Translate(myself.WalkSpeed * Time.deltaTime);
        }

    }
    public void 通用_Update_移动_带方向()
    {
        if (!myself.Stop)
        {
            // The sign of localScale.x flips the walk. WalkSpeed (-1.7,0) with scale x -1 moves
            // +1.7 per second. Mathf.Sign(0) is 1, so zero scale counts as unflipped.
            transform.Translate(myself.WalkSpeed * Mathf.Sign(transform.localScale.x) * Time.deltaTime);

        }
    }

    /// <summary>
    /// 近战攻击扣玩家，血量负数就扣这个值，正数就扣玩家血量这么多
    /// </summary>
    public void 通用_扣血(float Damage)
    {
        // Only hurts when HealthCollider is tagged Player. A Damage of 0 is replaced with -10.
        if (!DuDuBird && myself.HealthCollider && myself.HealthCollider.CompareTag("Player"))
            myself.HealthCollider?.Dodelta(Damage == 0 ? -10 : Damage);
    }

    /// <summary>
    /// 默认-1.7，左右方向寄
    /// </summary>
    public void 通用_设置移速(string Direction)
    {
        if (Direction.Length <= 0)
        {
            Direction = "-1.7,0";
        }
        // Needs both parts. With no comma the y index throws.
        var Speed = Direction.Split(',');
        myself.WalkSpeed = new Vector2(float.Parse(Speed[0], CultureInfo.InvariantCulture), float.Parse(Speed[1], CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// 血量到0触发
    /// </summary>

    public bool Judge_死亡_正()
    {
        // Health of zero or below counts as dead.
        if (myself.MyHealth.CurrentHealth <= 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 血量不为0触发
    /// </summary>
    public bool Judge_死亡_反()
    {
        // The exact negation of Judge_死亡_正.
        if (myself.MyHealth.CurrentHealth <= 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 死亡逻辑，反面，然后加速掉下去，然后动画结束消失
    /// </summary>
    public void 通用_死亡()
    {
        // This toggles, not sets. It stops damage and movement only if DuDuBird and Stop were
        // false beforehand.
        通用_渡渡鸟();
        if (myself.ImpactCollider)
            myself.ImpactCollider.enabled = false;
        if (myself.TriggerCollider)
            myself.TriggerCollider.enabled = false;
        // Turns the body upside down around its forward axis.
        myself.transform.rotation = Quaternion.AngleAxis(180, transform.forward);
        // A static body keeps physics from moving it while the tween drives the transform.
        if (myself.MyRigidbody2D)
            myself.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
        // The arc starts 1 unit higher. It passes near 1 right and 4 up of that point and ends 2
        // right and 4 down, with 1 as the fourth argument.
        transform.position += new Vector3(0, 1f);
        MyTools.抛物线(transform.position, (Vector2)transform.position + (Vector2.right * 1 + Vector2.up * 4), (Vector2)transform.position + (Vector2.right * 2 + Vector2.down * 4), 1, transform)
            .OnComplete(
            () =>
            {
                myself.OnAnimationOver.Invoke();
                // The object is destroyed only after OnAnimationOver has been raised.
                GameCenter.instance.MyDestroy(gameObject, 0);
            });

    }
    /// <summary>
    /// Each call inverts three flags, so two calls restore the earlier state. 怪物_板栗 uses such a
    /// pair for its timed stun.
    /// </summary>
    public void 通用_渡渡鸟()
    {
        if (myself.ImpactCollider)
            myself.ImpactCollider.enabled = !myself.ImpactCollider.enabled;
        DuDuBird = !DuDuBird;

        myself.Stop = !myself.Stop;
    }

    /// <summary>
    /// Length of the downward ground probes in OnUpdate_折返Scale.
    /// </summary>
    public float CheckHight = 0.2f;
    public void 板栗_Trigger_攻击(float Damage)
    {
        if (!DuDuBird)
        {
            // Hurts only when the player is less than 0.68 above this object. With a null
            // HealthCollider the nullable comparison is false and nothing happens.
            if ((myself.HealthCollider?.transform.position.y - transform.position.y) < 0.68f)
            {
                myself.HealthCollider?.Dodelta(Damage == 0 ? -10 : Damage);
            }
        }

    }

    public void OnUpdate_折返Scale_不判空()
    {
        // Short 0.05 rays from each side offset at height 0.5. The mask has this object's own
        // layer bit cleared so the rays skip colliders on its layer.
        RaycastHit2D RaycastHitLeft = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.LeftPosOffset, 0.5f), Vector2.left, 0.05f, -41865 & ~(1 << (gameObject.layer)));
        RaycastHit2D RaycastHitRight = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.RightPosOffset, 0.5f), Vector2.right, 0.05f, -41865 & ~(1 << (gameObject.layer)));

        // A left hit wins over a right hit. Speed sign and scale sign are always set together so
        // movement and facing agree.
        if (RaycastHitLeft)
        {
            myself.WalkSpeed = new Vector2(MyTools.GetAbs(myself.WalkSpeed.x), myself.WalkSpeed.y);
            transform.localScale = new Vector3(MyTools.GetAbs(defaultSize.x), defaultSize.y, defaultSize.z);
        }
        else if (RaycastHitRight)
        {
            myself.WalkSpeed = new Vector2(-MyTools.GetAbs(myself.WalkSpeed.x), myself.WalkSpeed.y);
            transform.localScale = new Vector3(-MyTools.GetAbs(defaultSize.x), defaultSize.y, defaultSize.z);
        }
    }
    public void OnUpdate_start_折返获取Scale()
    {
        defaultSize = transform.localScale;
    }
    public void OnUpdate_折返Scale()
    {
        RaycastHit2D RaycastHitLeft = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.LeftPosOffset, 0.5f), Vector2.left, 0.05f, -41865 & ~(1 << (gameObject.layer)));
        RaycastHit2D RaycastHitRight = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.RightPosOffset, 0.5f), Vector2.right, 0.05f, -41865 & ~(1 << (gameObject.layer)));

        // The ground probes start 0.1 beyond each side offset and use a fixed mask, not the wall
        // mask.
        RaycastHit2D RaycastHitDownLeft = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.LeftPosOffset - 0.1f, 0.1f), Vector2.down, CheckHight, 1088);
        RaycastHit2D RaycastHitDown = MyTools.CreateOffsetRaycast(transform.position, new Vector2(myself.RightPosOffset + 0.1f, 0.1f), Vector2.down, CheckHight, 1088);

        // No turning happens unless at least one side has ground beneath it, so a falling monster
        // keeps its direction.
        if (RaycastHitDownLeft || RaycastHitDown)
        {
            // The monster turns at a wall, or at a ledge on the side it is walking toward. For
            // example, walking left with no ground under the left probe but ground on the right,
            // it turns right.
            if (RaycastHitLeft||!RaycastHitDownLeft&&myself.WalkSpeed.x<0)
            {
                myself.WalkSpeed = new Vector2(MyTools.GetAbs(myself.WalkSpeed.x), myself.WalkSpeed.y);
                transform.localScale = new Vector3(MyTools.GetAbs(defaultSize.x), defaultSize.y, defaultSize.z);
            }
            else if (RaycastHitRight || !RaycastHitDown && myself.WalkSpeed.x > 0)
            {
                myself.WalkSpeed = new Vector2(-MyTools.GetAbs(myself.WalkSpeed.x), myself.WalkSpeed.y);
                transform.localScale = new Vector3(-MyTools.GetAbs(defaultSize.x), defaultSize.y, defaultSize.z);
            }
        }

        

    }
    public void 食人花_Update_对准玩家()
    {
        direction = (GameCenter.instance.GetPlayer.transform.position - transform.position).normalized;
        // Signed angle from up, so the object's up axis is turned toward the player.
        angle = Vector2.SignedAngle(Vector2.up, direction);
        // Moves 10% of the remaining rotation per call, so turn speed depends on how often this is
        // called.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, transform.forward), 0.1f);
    }
    public Transform HeadTansfom;
    public void 食人花_click_脖子伸长()
    {
        // IsUse stays true for the whole lunge and blocks 人在虫子下方 until the return callback clears
        // it.
        myself.IsUse = true;
        Vector3 default_pos = HeadTansfom.position;
        // The target is the player's position at call time, so the head does not track a moving
        // player. The head goes out in 0.2s and back in 0.4s.
        DOTween.Sequence().Append(DOTween.To(() => HeadTansfom.position, X => HeadTansfom.position = X, GameCenter.instance.GetPlayer.transform.position, 0.2f)).Append(DOTween.To(() => HeadTansfom.position, X => HeadTansfom.position = X, default_pos, 0.4f)).
            AppendCallback(() =>
            {
                myself.IsUse = false;
            });
    }
    public void 人在虫子下方()
    {
        // Fires when the player is more than 0.5 below this object.
        if (!myself.IsUse && GameCenter.instance.GetPlayer.transform.position.y + 0.5f < transform.position.y)
        {
            GameCenter.instance.MyDestroy(gameObject, 0);
            // The spawned 蝴蝶2 takes this object's parent, so it stays in the same hierarchy.
            GameObject obj1 = Instantiate(GameCenter.instance.AllPrefab["蝴蝶2"], transform.position, transform.rotation);
            obj1.transform.parent = transform.parent;
            GameObject obj2 = Instantiate(GameCenter.instance.AllPrefab["烟雾"], transform.position, transform.rotation);
            Destroy(obj2, 1f);
            // Blocks repeated spawns from later calls before this object is gone.
            myself.IsUse = true;

        }
    }
}
