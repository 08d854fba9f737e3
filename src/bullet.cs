/*
 * Runs one fired bullet from two 子弹数据 values: the prefab's SelfBulletData and the ExternBulletData
 * passed to Init. Init turns each data's effect lists into listeners on UnityEvents through the
 * Select_ methods, then starts a DOTween tween whose start, update and kill callbacks fire
 * OnStartShoot, OnBulletFly and OnOverShoot. A contact deals the summed damage, fires the impact
 * and end events and kills the tween; the kill callback may spawn a repeat bullet and hands this
 * one to GameCenter.MyDestroy. Repeats, splits and volleys all pass ExternBulletData on, so
 * Repeated and MaxRepeat limit how far bullets multiply.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.Events;
public class bullet : MonoBehaviour
{
    /// <summary>
    /// Received by value in Init, so Init's changes to Repeated and MaxRepeat stay in this copy,
    /// and children spawned later receive it as changed.
    /// </summary>
    public 子弹数据 ExternBulletData;
    /// <summary>
    /// Set on the prefab; its effect lists are registered first, its 子弹类型 picks the default impact
    /// handler, and 变大 lowers its Damage in flight.
    /// </summary>
    public 子弹数据 SelfBulletData;
    Health HealthCollidObj;
    float Damage;
    /// <summary>
    /// Tween target going from 0 to the clamped flight time; read again on completion.
    /// </summary>
    float FlyTime;
    /// <summary>
    /// Sum of both MaxRepeat values after Init's decrement; OnKill respawns only while it is above
    /// 0, splits and volleys while it is at least 0.
    /// </summary>
    int Repeat;
    Vector2 BodyCenter;
    Tweener BulletAnimation;
    /// <summary>
    /// Set on the first contact and never cleared; OnKill reads it so end effects don't run twice,
    /// and 子弹函数 reads it before clamping speed.
    /// </summary>
    bool iscollider = false;
    public SpriteRenderer Isrenderer;
    public SoundPlay StartSound;
    public UnityEvent OnStartShoot, OnBulletCollider, OnBulletFly, OnOverShoot,OnUpdate;
    public Rigidbody2D Myrigidbody;
    public Collider2D MyCOllider2d;
    private Vector2 BulletDir;
    float SinValue;
    float BigSize;
    public Vector3 BaseSize;
    Collider2D[] 检测;
    List<BulletStyle> 碰撞时 = new List<BulletStyle>();
    public void KillTweenner()
    {
        BulletAnimation.Kill();
    }
    void FixedUpdate()
    {
        // When Isrenderer.IsVisibleFrom(Camera.main) is false, the bullet goes to MyDestroy and
        // its tween is killed, which runs the OnKill path with its end effects and possible repeat
        // spawn.
        if (!Isrenderer.IsVisibleFrom(Camera.main))
        {
            GameCenter.instance.MyDestroy(gameObject);
            BulletAnimation.Kill();
        }
        OnUpdate.Invoke();
      
    }
    public bool JudgeIsCollider()
    {
        return iscollider;
    }
    public void InitHaveFace(子弹数据 bulletdata)
    {
        // Only mirrors to negative x; a positive FaceDirection keeps the prefab's scale. Split and
        // volley children come through here so they face the way their data says.
        if (bulletdata.FaceDirection < 0)
        {
            transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        Init(bulletdata);
    }
    public void Init(子弹数据 bulletdata)
    {
        StartSound.OnStart.AddListener(() => { MasterAudio.PlaySoundAndForget(StartSound.laserSound); });
        StartSound.OnStart.Invoke();
        gameObject.layer = bulletdata.IgnoreLayer;
        ExternBulletData = bulletdata;
        // Example: prefab MaxRepeat 0 with incoming MaxRepeat 2 and Repeated 0 gives Repeated 1,
        // MaxRepeat 1, Repeat 1, so OnKill spawns one repeat; that child (same prefab) gets
        // Repeated 2, MaxRepeat 0, Repeat 0 and spawns none.
        ExternBulletData.Repeated += 1;
        ExternBulletData.MaxRepeat -= 1;
        Repeat = SelfBulletData.MaxRepeat + ExternBulletData.MaxRepeat;
        // Prefab effects are added before incoming ones, and both sets are in place before 子弹运行
        // starts the tween whose callbacks invoke the events.
        添加子弹(SelfBulletData, 0);
        添加子弹(ExternBulletData, 1);
        子弹运行();
    }
    void 子弹运行()
    {
        // Sum of both FlyTime values clamped to 0.05–10, e.g. 0.5 + 1.2 gives a 1.7 second tween.
        float time = Mathf.Clamp((ExternBulletData.FlyTime + SelfBulletData.FlyTime), 0.05f, 10);
        // OnStart fires OnStartShoot once and OnUpdate fires OnBulletFly on each tween update,
        // which is why flight handlers scale by Time.deltaTime.
        BulletAnimation = DOTween.To(() => FlyTime, (X) => FlyTime = X, time, time).OnStart(() =>
        {
            OnStartShoot.Invoke();
        }).OnUpdate(() =>
         {
             OnBulletFly.Invoke();
         }).OnKill(() =>
         {
             // A hit has run the end effects already.
             if (!iscollider)
                 OnOverShoot.Invoke();
             // OnKill runs whenever the tween ends: an explicit Kill on contact or off-screen, or
             // DOTween's default auto-kill after completion. A repeat is then spawned from the
             // prefab named by 子弹类型, at this position and rotation, while Repeat is above 0 and
             // Repeated below 5.
             if (Repeat > 0 && ExternBulletData.Repeated < 5)
             {
                 GameObject a = Instantiate(GameCenter.instance.AllPrefab[ExternBulletData.子弹类型.ToString()], transform.position, transform.rotation);
                 a.GetComponent<bullet>().Init(ExternBulletData);
             }
             GameCenter.instance.MyDestroy(gameObject);
         });
        BulletAnimation.OnComplete(() =>
         {
             // At completion FlyTime equals the clamped time, so this passes what clamping cut off
             // the sum: 0 for sums within range, 2 for a sum of 12.
             GameCenter.instance.MyDestroy(gameObject, ExternBulletData.FlyTime + SelfBulletData.FlyTime - FlyTime);
         });
    }
    void 添加子弹(子弹数据 BulletData, int i)
    {
        // Start effects go to OnStartShoot, flight effects to OnBulletFly and end effects to
        // OnOverShoot, each listener keeping its entry's direction.
        foreach (CheckBullet_Struct x in BulletData.开始时)
        {
            OnStartShoot.AddListener(Select_CheckBullet(x.checkbullet, x.direction));
        }
        foreach (BulletFly_Struct m in BulletData.飞行时)
        {
            OnBulletFly.AddListener(Select_BulletFly(m.bulletfly, m.direction));
            if (m.bulletfly == BulletFly.旋转运动)
            {
                // 旋转运动 moves and turns the parent, so a new empty pivot is made at the bullet's
                // position raised by direction.y, or 1.8 when that is 0, and the bullet is
                // parented to it to swing around it.
                GameObject A = new GameObject();
                A.name = "Bullet";
                A.transform.position = transform.position + new Vector3(0, m.direction.y == 0 ? 1.8f : m.direction.y, 0);
                transform.parent = A.transform;
            }
        }
        foreach (BulletStyle z in 碰撞时)
        {
            OnBulletCollider.AddListener(Select_BulletCollider(z));
        }
        foreach (CheckBullet_Struct n in BulletData.结束时)
        {
            OnOverShoot.AddListener(Select_CheckBullet(n.checkbullet, n.direction));
        }
        // Only the prefab pass (i is 0) adds a default impact handler, chosen by SelfBulletData's
        // 子弹类型, and only when 碰撞时 has no entries.
        if (i == 0 && 碰撞时.Count == 0)
        {
            OnBulletCollider.AddListener(() => Select_BulletCollider(BulletData.子弹类型)());
        }
    }
    /// <summary>
    /// 子弹检测时运行注册
    /// </summary>
    public UnityAction Select_CheckBullet(CheckBullet select, Vector2 direction = new Vector2())
    {
        UnityAction A = () => { };
        switch (select)
        {
            case CheckBullet.加力:
                A = () =>
                {
                    // Scales direction by 70 and mirrors x by FaceDirection: direction (1, 0.5)
                    // facing -1 pushes (-70, 35).
                    Myrigidbody.AddForce(new Vector2(direction.x * 70 * ExternBulletData.FaceDirection, direction.y * 70));
                };
                break;
            case CheckBullet.无重力:
                A = () => 
                {
                    Myrigidbody.gravityScale = 0;
                    // Stops the rigidbody's own motion; Translate-based flight effects still move
                    // the bullet.
                    Myrigidbody.velocity = Vector2.zero;
                };
                break;
            case CheckBullet.有重力:
                A = () => Myrigidbody.gravityScale = 3;
                break;
            case CheckBullet.反重力:
                A = () => Myrigidbody.gravityScale = -3;
                break;
            case CheckBullet.分叉分裂:
                A = () => {
                    // Two children spawn at +60 and -60 degrees about the forward axis, set
                    // outright rather than added to this rotation. Each child's Init raises
                    // Repeated, so bullets at Repeated 5, or with Repeat below 0, no longer split.
                    if (Repeat >= 0 && ExternBulletData.Repeated < 5)
                    {
                        GameObject B=Instantiate(GameCenter.instance.AllPrefab[ExternBulletData.子弹类型.ToString()],transform.position,Quaternion.AngleAxis(60,transform.forward));
                        B.GetComponent<bullet>().InitHaveFace(ExternBulletData);
                        GameObject C = Instantiate(GameCenter.instance.AllPrefab[ExternBulletData.子弹类型.ToString()], transform.position, Quaternion.AngleAxis(-60, transform.forward));
                        C.GetComponent<bullet>().InitHaveFace(ExternBulletData);
                    }
                };
                break;
            case CheckBullet.S弹:
                A = () =>
                {
                    // Only bullets with Repeated below 2 fire volleys: one at 1 does, its children
                    // at 2 do not.
                    if (Repeat >= 0 && ExternBulletData.Repeated < 2)
                    {
                        float angle = -20 + Random.Range(-2f,2f);
                        // Captured so the second volley, 0.05 seconds later, leaves from the same
                        // spot even if the bullet has moved.
                        Vector2 beginpos = transform.position;
                        // The spawn callback, then a 0.05 second pause, looped twice, gives two
                        // volleys of five.
                        DOTween.Sequence().AppendCallback(() => {
                            // Reset so the second volley doesn't start from where the first left
                            // the angle.
                            angle = -20 + Random.Range(-2f, 2f);
                            for (int i = 0; i < 5; i++)
                            {
                                GameObject B = Instantiate(GameCenter.instance.AllPrefab[ExternBulletData.子弹类型.ToString()], beginpos, Quaternion.AngleAxis(angle+Random.Range(-1f,1f), transform.forward));
                                B.GetComponent<bullet>().InitHaveFace(ExternBulletData);
                                // Adding i*10 after each spawn gives offsets 0, 0, 10, 30 and 60,
                                // so from -20 the bullets aim near -20, -20, -10, 10 and 40
                                // degrees, each with ±1 of jitter.
                                angle += i * 10;

                            }
                        }).AppendInterval(0.05f).SetLoops(2);
                    }
                };
                break;
            case CheckBullet.爆炸:
                A = () => Instantiate(GameCenter.instance.AllPrefab["炸弹子弹撞击"], transform.position, transform.rotation);
                break;
        }
        return A;
    }
    /// <summary>
    /// 子弹飞行时运行注册
    /// </summary>
    public UnityAction Select_BulletFly(BulletFly select, Vector2 direction = new Vector2())
    {
        UnityAction A = () => { };
        switch (select)
        {
            case BulletFly.直线运动:
                A = () => transform.Translate(new Vector3(direction.x * ExternBulletData.FaceDirection, direction.y, 0) * Time.deltaTime);
                break;
            case BulletFly.旋转运动:
                A = () =>
                {
                    // Moves the pivot made in 添加子弹 5 units per second along its own x and turns it
                    // 700 degrees per second, signed by FaceDirection.
                    transform.parent.Translate(new Vector3(5, 0, 0) * Time.deltaTime);
                    transform.parent.Rotate(new Vector3(0, 0, ExternBulletData.FaceDirection * 700) * Time.deltaTime);
                };
                break;
            case BulletFly.Sin函数:
                A = () => 
                {
                    // Forward speed is direction.x; sideways speed is direction.y (8 when 0) times
                    // sin(SinValue), which advances 10 per second, one wave about every 0.63
                    // seconds.
                    transform.Translate(new Vector2(direction.x * ExternBulletData.FaceDirection, (direction.y == 0 ? 8 : direction.y) * Mathf.Sin(SinValue)) * Time.deltaTime);
                    SinValue += Time.deltaTime * 10;
                };
                break;
            case BulletFly.变大:
                A = () => 
                {
                    // BigSize grows 2 per second and stops at 1.5 after 0.75 seconds; with
                    // BaseSize.x 1, FaceDirection -1, negative x scale and BigSize 0.5, x becomes
                    // -1.5. Damage keeps dropping 3 per second even after growth stops.
                    BigSize = Mathf.Clamp(BigSize + Time.deltaTime * 2, 0, 1.5f);
                    transform.localScale = new Vector3(BaseSize.x * ExternBulletData.FaceDirection + BigSize * Mathf.Sign(transform.localScale.x), BaseSize.y + BigSize * Mathf.Sign(transform.localScale.y), BaseSize.z);
                    SelfBulletData.Damage -= Time.deltaTime * 3;
                };
                break;
            case BulletFly.跟踪:
                A = () => 
                {
                    // Searches a radius of 8 on layers 7 and 19 and steers toward the first
                    // collider returned.
                    检测 = Physics2D.OverlapCircleAll(transform.position, 8, 1 << 19 | 1 << 7);
                    if (检测.Length != 0)
                    {
                        Vector2 dir = (检测[0].transform.position - transform.position).normalized;
                        // The angle is measured from the facing axis, right mirrored by
                        // FaceDirection; Lerp by 0.02 covers 2% of the remaining turn per update.
                        float angle = Vector2.SignedAngle(Vector2.right*ExternBulletData.FaceDirection, dir);
                        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, transform.forward), 0.02f);
                    }
                };
                break;
        }
        return A;
    }
    /// <summary>
    /// 子弹碰撞运行注册
    /// </summary>
    public UnityAction Select_BulletCollider(BulletStyle select)
    {
        UnityAction A = () => { };
        // The tag of HealthCollidObj at call time picks the action; a struck object without Health
        // gives a null tag and falls to default even if tagged Player or Enemy.
        switch (select)
        {
            case BulletStyle.普通子弹:
                // The tag is read when this runs. 添加子弹 runs once, from Init; the default handler
                // it registers runs this again at each impact.
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            GameCenter.instance.MyDestroy(gameObject);
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            GameCenter.instance.MyDestroy(gameObject);
                        };
                        break;
                    default:
                        A = () => { };
                        break;
                }
                break;
            case BulletStyle.火焰子弹:
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    default:
                        A = () =>
                        {
                            // Against other objects it survives only while moving forward at x
                            // speed 3 or more: facing 1, vx 4 keeps going, vx 2 or -4 bursts.
                            if (ExternBulletData.FaceDirection != Mathf.Sign(Myrigidbody.velocity.x) || MyTools.GetAbs(Myrigidbody.velocity.x) < 3)
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                }
                break;
            case BulletStyle.椰子子弹:
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    default:
                        A = () =>
                        {
                            // Turning into a trigger sends later contacts through OnTriggerEnter2D
                            // and lets it pass solid colliders; it bursts by the same test with a
                            // threshold of 1.
                            MyCOllider2d.isTrigger = true;
                            if (ExternBulletData.FaceDirection != Mathf.Sign(Myrigidbody.velocity.x) || MyTools.GetAbs(Myrigidbody.velocity.x) < 1)
                            {
                                Instantiate(GameCenter.instance.AllPrefab["火焰子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                }
                break;
            case BulletStyle.炸弹子弹:
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["炸弹子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["炸弹子弹撞击"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    default:
                        A = () =>
                        {
                            Instantiate(GameCenter.instance.AllPrefab["炸弹子弹撞击"], transform.position, transform.rotation);
                            GameCenter.instance.MyDestroy(gameObject);
                        };
                        break;
                }
                break;
            case BulletStyle.UU果汁:
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    default:
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                }
                break;
            case BulletStyle.弓箭子弹:
                switch (HealthCollidObj?.gameObject.tag)
                {
                    case "Player":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    case "Enemy":
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                    default:
                        A = () =>
                        {
                            {
                                Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击小"], transform.position, transform.rotation);
                                GameCenter.instance.MyDestroy(gameObject);
                            }
                        };
                        break;
                }
                break;
            default:
                A = () => {
                    // Other styles spawn the prefab named by the style plus 撞击 when GameCenter has
                    // one, and are destroyed either way.
                    if (GameCenter.instance.AllPrefab.ContainsKey(select.ToString() + "撞击"))
                    {
                        Instantiate(GameCenter.instance.AllPrefab[select.ToString() + "撞击"], transform.position, transform.rotation);
                    }
                    GameCenter.instance.MyDestroy(gameObject); 
                };
                break;
        }
        return A;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {

        // Handles contacts only while the own collider is a trigger; OnCollisionEnter2D takes the
        // solid case, so each contact is handled once.
        if (MyCOllider2d.isTrigger)
        {
            // Kept for 击中扣血 and the impact handlers; null when the object has no Health.
            HealthCollidObj = other.gameObject.GetComponent<Health>();
            UnityAction Triger;
            switch (other.gameObject.tag)
            {
                case "Player":
                    Triger = () =>
                    {
                        击中扣血();
                    };
                    break;
                case "Enemy":
                    Triger = () =>
                    {
                        // A bullet lying still under gravity, slower than 0.2, does not hurt
                        // enemies.
                        if(Myrigidbody.velocity.magnitude>0.2f||Myrigidbody.gravityScale==0)
                        击中扣血();
                    };
                    break;
                default:
                    Triger = () =>
                    {

                    };
                    break;
            }
            // The order is damage first, then the impact handlers, then the end effects, and
            // finally the tween kill, whose OnKill leaves the end effects out after a hit.
            iscollider = true;
            // Each later contact repeats this whole sequence while the bullet exists, for example
            // after a default handler let it continue.
            Triger();
            OnBulletCollider.Invoke();
            OnOverShoot.Invoke();
            BulletAnimation.Kill();
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {

        // Solid-collider counterpart; here Player and Enemy both take damage with no speed check.
        if (!MyCOllider2d.isTrigger)
        {
            HealthCollidObj = other.gameObject.GetComponent<Health>();
            UnityAction Triger;
            switch (other.gameObject.tag)
            {
                case "Player":
                    Triger = () =>
                    {
                        击中扣血();
                    };
                    break;
                case "Enemy":
                    Triger = () =>
                    {
                        击中扣血();
                    };
                    break;
                default:
                    Triger = () =>
                    {

                    };
                    break;
            }
            iscollider = true;
            Triger();
            OnBulletCollider.Invoke();
            OnOverShoot.Invoke();
            BulletAnimation.Kill();
        }
    }
    public void 击中扣血()
    {
        // Damage is skipped only for a Health marked 免疫子弹; the total is prefab plus incoming
        // damage, e.g. 2 + 3 passes 5 to Dodelta.
        if (!HealthCollidObj||!HealthCollidObj.免疫子弹)
        {
            HealthCollidObj?.Dodelta(SelfBulletData.Damage + ExternBulletData.Damage);
        }
    }
}
