/*
 * Adds shooting, aiming, facing and death behaviour on top of a Traps_怪物. AttackCd is counted down
 * by a listener that Start adds to the Traps OnUpdate event. The two OnUpdate shooting methods
 * fire only when it has reached zero, then reset it to MaxAttackCd. The 外星人 methods randomise the
 * cooldown and start an animation, and 外星人射击 spawns the bullet separately without checking the
 * cooldown. Each bullet is the prefab named by BulletData.子弹类型, placed at ShootPos with Gun's
 * rotation. The sign of localScale.x becomes its FaceDirection.
 */
using UnityEngine;
using System.Globalization;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class 怪物_直升机 : MonoBehaviour
{
    public Traps_怪物 myself;

    public Transform ShootPos;

    public Transform Gun;

    public SpriteRenderer spriter;

    public 子弹数据 BulletData;

    public float MaxAttackCd =0.3f;

    private float AttackCd;

    private Vector2 direction;

    private float angle;

    private float FaceDirection;


    public 怪物_长臂食人花 伸长系;

    // Start is called before the first frame update
    void Start()
    {
        myself.myself.OnUpdate.AddListener(
         () =>
         {
             // AttackCd changes only through this listener, so it stops counting whenever OnUpdate
             // is not raised. Slightly negative values still pass the shooting checks.
             if (AttackCd > 0)
             {
                 AttackCd -= Time.deltaTime;
             }

         });
    }
    public void OnTrigger_下降() {
        // Moves to world y -6 over 0.3s, whatever the starting height.
        transform.DOMoveY(-6, 0.3f);
    }
    public void OnUpdate_飞越(string Information)
    {
        if (Information.Length <= 0)
        {
            Information = "6,0,9";
        }
        var infomations = Information.Split(',');
        // Reads the first two values as x and y speed per second. FaceDirection takes the sign of
        // x.
        FaceDirection = Mathf.Sign(float.Parse(infomations[0], CultureInfo.InvariantCulture));
        
        transform.Translate(transform.localRotation * new Vector3(float.Parse(infomations[0], CultureInfo.InvariantCulture) * Time.deltaTime, float.Parse(infomations[1], CultureInfo.InvariantCulture) * Time.deltaTime, 0));
        // Each call also aims Gun and tries to shoot.
        OnUpdate_锁定玩家();
        OnUpdate_ShootBullet();
    }
    public void OnUpdate_锁定玩家()
    {
        direction = (GameCenter.instance.GetPlayer.transform.position - Gun.position).normalized;
        // Measured from right, so Gun's local right axis is eased toward the player by 15% per
        // call.
        angle = Vector2.SignedAngle(Vector2.right, direction);
        Gun.rotation = Quaternion.Lerp(Gun.rotation, Quaternion.AngleAxis(angle, Gun.forward), 0.15f);
    }

    public void Onupdate_方向锁定玩家()
    {
        if (GameCenter.instance.GetPlayer)
        {
            // Equal x gives Mathf.Sign(0) = 1, so the monster faces positive x.
            float Faceangle = Mathf.Sign(GameCenter.instance.GetPlayer.transform.position.x - Gun.position.x);
            if (Faceangle < 0)
            {
                transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else if (Faceangle > 0)
            {
                transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

            }
        }

    }
    public void OnClick_自己锁定玩家()
    {
        direction = (GameCenter.instance.GetPlayer.transform.position - transform.position).normalized;
        angle = Vector2.SignedAngle(Vector2.up, direction);
        // Snaps at once, with no easing, so its up axis points at the player.
        transform.rotation = Quaternion.AngleAxis(angle, transform.forward);
    }
    public void OnUpdate_ShootBullet()
    {
        if (AttackCd <= 0)
        {
            BulletData.FaceDirection = (int)Mathf.Sign(transform.localScale.x);
            BulletData.IgnoreLayer = 15;
            // Bullet facing and IgnoreLayer 15 are written into the shared BulletData before it is
            // passed to the bullet.
            Instantiate(GameCenter.instance.AllPrefab[BulletData.子弹类型.ToString()], ShootPos.position, Gun.rotation).GetComponent<bullet>()
                .InitHaveFace(BulletData);
            AttackCd = MaxAttackCd;
           
        }

    }
    public void 飞机_死亡()
    {
        myself.myself.transform.rotation = Quaternion.AngleAxis(180, transform.forward);
        // Frees rotation and pushes it right with force 200 before the object is destroyed.
        myself.myself.MyRigidbody2D.constraints = RigidbodyConstraints2D.None;
        myself.myself.MyRigidbody2D.AddForce(new Vector2(200, 0));
        Instantiate(GameCenter.instance.AllPrefab["飞机爆炸"]).transform.position = transform.position;
        Instantiate(GameCenter.instance.AllPrefab["道具_免疫子弹"]).transform.position = transform.position;
      
        GameCenter.instance.MyDestroy(gameObject, 0);

    }
    public void 坦克_死亡() {
        Instantiate(GameCenter.instance.AllPrefab["坦克爆炸"]).transform.position = transform.position;
    }
    public bool Judge_人在右边()
    {
        // IsUse being true makes this return true regardless of side, and Judge_人在左边 does the
        // same.
        if (transform.position.x < GameCenter.instance.GetPlayer.HeadPos.position.x || myself.myself.IsUse)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool Judge_人在左边()
    {
        if (transform.position.x > GameCenter.instance.GetPlayer.HeadPos.position.x || myself.myself.IsUse)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Ontrigger_草丛出现() {
        // Tweens the material's _Offset to 0 over 0.4s. It faces right only when the player is to
        // the right, and otherwise keeps its current facing.
        spriter.material.DOFloat(0, "_Offset", 0.4f);
        if (GameCenter.instance.GetPlayer.transform.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        
    }

    public void OnUpdate_炮弹射击(float shenchangcd)
    {
        if (AttackCd <= 0)
        {
            // Also starts 伸长系's cooldown, which freezes its head height for shenchangcd seconds.
            伸长系.设置可以运动的CD(shenchangcd);
            BulletData.FaceDirection = (int)Mathf.Sign(transform.localScale.x);
            BulletData.IgnoreLayer = 15;
            Instantiate(GameCenter.instance.AllPrefab[BulletData.子弹类型.ToString()], ShootPos.position, Gun.rotation).GetComponent<bullet>()
                .InitHaveFace(BulletData);
            AttackCd = MaxAttackCd;

        }
    }
    public void Ontrigger_出现重力() {
        myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
    }
    public void 锁定旋转() {
        myself.myself.MyRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
    }
    public void 外星人随机子弹CD(float TimeCd)
    {
        // First shot delay falls between 0 and TimeCd.
        AttackCd = Random.Range(0, TimeCd);
        myself.myself.ImpactCollider.offset = new Vector2(-0.29f, 1.2f);
        myboxcollider.size = new Vector2(1.13f, 2.6f);
        MasterAudio.PlaySound("史莱姆的声音");

    }

    public BoxCollider2D myboxcollider;
    public void 外星人射击动画(float TimeCd)
    {
        if (AttackCd <= 0)
        {
            Onupdate_方向锁定玩家();
            animator.Play("shoot");
            // Next shot falls between TimeCd and TimeCd+20 seconds. Stop halts walking until
            // something clears it.
            AttackCd = Random.Range(TimeCd, TimeCd + 20);
            myself.myself.Stop = true;
            MasterAudio.PlaySound("外星人笑");
        }
        
    }
    public Animator animator;

    public void 外星人射击() {
        BulletData.FaceDirection = (int)Mathf.Sign(transform.localScale.x);
        BulletData.IgnoreLayer = 15;
        Instantiate(GameCenter.instance.AllPrefab[BulletData.子弹类型.ToString()], ShootPos.position, Gun.rotation).GetComponent<bullet>()
            .InitHaveFace(BulletData);
    }
    public void 外星人下落() {
        // Uses >= 0, so it still flips at exactly zero health.
        if (myself.myself.MyHealth.CurrentHealth >= 0)
        {
            transform.Rotate(0, 0, 180);
            myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            myself.myself.MyRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }
    public void 无碰撞() { 
        myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
        // A static body with a trigger collider no longer collides physically but still reports
        // overlaps.
        myself.myself.ImpactCollider.isTrigger = true; 
    }
}
