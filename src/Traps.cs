/*
 * Configurable trap or block wired in the Inspector. Start, FixedUpdate, the trigger and collision
 * enter, stay and exit callbacks, and tween completion each run their UnityEvent only if every
 * condition in the matching Judge list returns true. The Judge_ methods serve as those conditions.
 * The 通用_, Animation_ and OnUpdate_ methods are actions, several of them taking comma-separated
 * strings parsed with invariant culture. Trigger and collision enter store the other body in
 * HealthCollider and TransformCollider, which later conditions and damage actions read.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Traps : MonoBehaviour
{
    /// <summary>
    /// Comma-separated prefab keys spawned by 通用_OnAnimationOver_自动生成物体; 通用_Any_传递 replaces the
    /// whole string.
    /// </summary>
    public string transmit="";
    #region 触发器类型

    public SoundPlay StartSound;
    public SoundPlay DestroySound;

    /// <summary>
    /// Each Judge list gates the UnityEvent declared right after it, and RunboolFunc treats an
    /// empty list as passing.
    /// </summary>
    public List<BoolUnityEvent> JudgeOnStart;

    public UnityEvent OnStart;
    public List<BoolUnityEvent> JudgeOnUpdate;
    public UnityEvent OnUpdate;
    public List<BoolUnityEvent> JudgeOnTrigger;
    public UnityEvent OnTrigger;
    public List<BoolUnityEvent> JudgeOnTiggerStay;
    public UnityEvent OnTiggerStay;
    public List<BoolUnityEvent> JudgeOnTiggerExit;
    public UnityEvent OnTiggerExit;
    public List<BoolUnityEvent> JudgeOnImpact;
    public UnityEvent OnImpact;
    public List<BoolUnityEvent> JudgeOnStayImpact;
    public UnityEvent OnStayImpact;
    public List<BoolUnityEvent> JudgeOnImpactExit;
    public UnityEvent OnImpactExit;
    public List<BoolUnityEvent> JudgeOnAnimationOver;
    public UnityEvent OnAnimationOver;
    #endregion

    #region 碰撞类型
    /// <summary>
    /// Invoked from OnCollisionEnter2D when the first contact normal has y exactly 1, before
    /// JudgeOnImpact is checked and whatever it returns.
    /// </summary>
    public UnityEvent 从下方碰撞;

    #endregion

    #region 代码内通用
    public Vector2 WalkSpeed;
    public bool IsUse;

    /// <summary>
    /// While true, FixedUpdate skips OnUpdate and OnUpdate_移动 does nothing; 通用_可以移动 clears it.
    /// </summary>
    public bool Stop;

    public JugdeArea AllMyTrigger;
    public Collider2D ImpactCollider;
    public Collider2D TriggerCollider;

    public Rigidbody2D MyRigidbody2D;
    public Health MyHealth;
    #endregion
    #region 判断方向
    public float HeadPosOffset;

    public float FootPosOffset;
    public float LeftPosOffset;
    public float RightPosOffset;


    #endregion

    public Vector3 TriggerPoint;
    public GameObject Spawobj;

    public DG.Tweening.Tweener GetAttackAnimation;
    #region  碰撞检测器是这个名
    /// <summary>
    /// This pair lets one event run only before IsUse is set and another only after it.
    /// </summary>
    public bool Judge_是否使用过_反()
    {
      return  IsUse == false ? true : false;
    }
    public bool Judge_是否使用过_正()
    {
        return IsUse == true ? true : false;
    }

    /// <summary>
    /// True only if the last stored Health has its player field set.
    /// </summary>
    public bool Judge_是否是人()
    {
        if (HealthCollider && HealthCollider.player)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the last stored transform against layers 6 and 10, the same layers Player's rays
    /// test.
    /// </summary>
    public bool Judge_是否是地面()
    {
        if (TransformCollider)
        {
            
            if (TransformCollider.gameObject.layer==6|| TransformCollider.gameObject.layer==10)
            {
                return true;

            }

        }
        return false;
    }

    public bool Judge_是否是子弹()
    {
        if (TransformCollider)
        {

            if (TransformCollider.gameObject.name.Contains("子弹"))
            {
                return true;

            }

        }
        return false;
    }
    /// <summary>
    /// Returns true with a chance of 1 in random: Range(0, 4) yields 0 to 3, so 4 gives 25%. Zero
    /// or a negative value becomes 1, which always returns true.
    /// </summary>
    public bool Judge_获取随机(int random)
    {
        if (random <= 0)
        {
            random = 1;
        }
        if (UnityEngine.Random.Range(0, random) == 0)
        {
            return true;
        }
        return false;

    }
    public Health HealthCollider;
    public Transform TransformCollider;

    /// <summary>
    /// The _反 and _正 forms compare RunNumber with count; for example, the _正 form with count 3
    /// passes only while RunNumber is exactly 3.
    /// </summary>
    public bool Judge_使用次数_反(int count)
    {
       
        return RunNumber != count ? true : false;

    }

    public bool Judge_使用次数_正(int count)
    {
      
        return RunNumber == count ? true : false;

    }

    public void 通用_增加使用次数()
    {
        RunNumber ++;
    }
    public void 通用_IsUsetoFalse()
    {
        IsUse = false;
    }
    public void 通用_IsUsetoTrue()
    {
        IsUse = true;
    }




    /// <summary>
    /// Affects only a Player-tagged target not in God mode. A Damage of 0 is replaced by -10, the
    /// same sign as other deltas passed to Dodelta.
    /// </summary>
    public void 通用_扣血(float Damage)
    {

        if (HealthCollider && !HealthCollider.God && HealthCollider.gameObject.CompareTag("Player"))
        {
            HealthCollider?.Dodelta(Damage == 0 ? -10 : Damage);


        }
    }    
    /// <summary>
    /// Like 通用_扣血 but applies to any Health with CurrentHealth above zero, whatever its tag or God
    /// flag.
    /// </summary>
    public void 通用_扣血_所有(float Damage)
    {

        if (HealthCollider && HealthCollider.CurrentHealth>0 )
        {
            HealthCollider?.Dodelta(Damage == 0 ? -10 : Damage);


        }
    }



    #endregion


    #region 跳地动画
    public DG.Tweening.Tweener BrickBounce;
    /// <summary>
    /// 目前只支持y方向的
    /// </summary>
    public void Animation_上顶(string Hight_Time)
    {
        // The format is "height,time", and an empty string means 1.4 units over 0.3 seconds. A
        // bounce starts only when none is running, and the OnKill handler clears BrickBounce so
        // the next call can bounce again.
        if (Hight_Time.Length <= 0)
            Hight_Time = "1.4,0.3";
        string[] DataArray = Hight_Time.Split(",");
        if (BrickBounce == null)
        {
            BrickBounce = MyTools.抛物线(transform.position, transform.position + new Vector3(0, float.Parse(DataArray[0], CultureInfo.InvariantCulture), 0), transform.position, (float.Parse(DataArray[1], CultureInfo.InvariantCulture)), transform);
            BrickBounce.OnKill(() => {
                if (RunboolFunc(JudgeOnAnimationOver))
                {
                    OnAnimationOver.Invoke();
                }
                BrickBounce = null;

            });
        }

    }

    /// <summary>
    /// The format is "dx,dy,duration", relative to the current local position with linear easing;
    /// an empty string moves by zero over zero seconds. Each call starts its own tween.
    /// </summary>
    public void Animation_移动(string Direction)
    {
        if (Direction.Length <= 0)
            Direction = "0,0,0";
        string[] DataArray = Direction.Split(",");
        transform.DOLocalMove(transform.localPosition+new Vector3(float.Parse(DataArray[0], CultureInfo.InvariantCulture), float.Parse(DataArray[1], CultureInfo.InvariantCulture)), float.Parse(DataArray[2], CultureInfo.InvariantCulture)).OnComplete(() => {
            if (RunboolFunc(JudgeOnAnimationOver))
            {
                OnAnimationOver.Invoke();
            }
            

        }).SetEase(Ease.Linear);
    }


    #endregion
    #region 一直地

    /// <summary>
    /// The format is "x,y" in units per second, with "0,-3" as the default, parsed on every call.
    /// The last entered Health body is moved by the same vector, so it travels with this object.
    /// </summary>
    public void OnUpdate_移动(string Direction)
    {
        if (!Stop)
        {

            if (Direction.Length <= 0)
                Direction = "0,-3";
            string[] DataArray = Direction.Split(",");
            Vector3 MoveVector = new Vector3(float.Parse(DataArray[0], CultureInfo.InvariantCulture), float.Parse(DataArray[1], CultureInfo.InvariantCulture));
            if (HealthCollider)
            {

                HealthCollider.transform.Translate(MoveVector * Time.deltaTime);

            }
            transform.Translate(MoveVector * Time.deltaTime);

        }


    }

    public void 通用_可以移动()
    {
        Stop = false;

    }



    #endregion

    #region  一次性

    /// <summary>
    /// An entry containing 随机 is replaced by GetToolName(Range(2, 29)); the upper bound is
    /// exclusive, so 2 to 28 are drawn and 1 never is.
    /// </summary>
    public void 通用_OnAnimationOver_自动生成物体()
    {

        if (transmit.Length > 0)
        {
            foreach (var item in transmit.Split(","))
            {
                if (item.Contains("随机"))
                {
                    string Name=GetToolName( UnityEngine.Random.Range(2, 29));
                    print("随机弹:"+Name);
                    UnityEngine.GameObject.Instantiate(GameCenter.instance.AllPrefab[Name]).transform.position = transform.position;

                }
                else
                {
                    UnityEngine.GameObject.Instantiate(GameCenter.instance.AllPrefab[item]).transform.position = transform.position;

                }
            }

        }
    }

    /// <summary>
    /// Numbers 1 to 28 map to prefab keys; any other number returns an empty string.
    /// </summary>
    public  string GetToolName(int i)
    {
        return i switch
        {
            1 =>"道具_椰子子弹",
            2 =>"道具_外星人子弹",
           3 =>"道具_飞机子弹",
            4 => "道具_骨头子弹",
            5 =>"道具_红色子弹",
            6 => "道具_火焰子弹",

           7 => "道具_十字子弹",
            8 => "道具_坦克子弹",
            9 => "道具_反重力",
            10 => "道具_重力",
            11 =>"道具_无重力",
        12 => "道具_回旋子弹",
         13 =>"道具_子弹伤害",
         14 =>"道具_子弹时长",
        15 => "道具_射速弹",
        16 => "道具_重复",
        17 =>"道具_分叉",
        18 =>"道具_爆炸",
        19 => "道具_Sin",
        20 => "道具_置换",
        21 => "道具_免疫子弹",
        22 => "道具_减CD",
         23 =>"道具_变大",
        24 => "道具_跟踪",
        25 => "道具_气泡",
        26 => "道具_乌鸦子弹",
        27 => "道具_S子弹",
        28 => "道具_优酸乳",
            _ =>"",


        };
    }
    public void 通用_自动生成物体(string  Name)
    {
        GameObject.Instantiate(GameCenter.instance.AllPrefab[Name]).transform.position = transform.position;

    }

    public void 通用_OnAnimationOver_删除触发器()
    {
        TriggerCollider.enabled = false;
    }


    /// <summary>
    /// Compared by the 使用次数 conditions; only 通用_增加使用次数 raises it, and nothing here resets it.
    /// </summary>
    public int RunNumber;
    public void 通用_删除自己延迟(float time)
    {
        MasterAudio.PlaySoundAndForget(DestroySound.laserSound);
        GameCenter.instance.MyDestroy(gameObject, time);
    }
    public void 通用_重力出现()
    {
        MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
    }

    /// <summary>
    /// 距离为0默认16
    /// 正数就是x大于距离
    /// 负数就是x小于距离
    /// </summary>
    public void 通用_删除_距离(float Distance)
    {
        if (Distance == 0)
        {
            Distance = 16;
        }
        // A positive Distance destroys once this object is more than Distance right of the player;
        // a negative one once it is further left, e.g. -10 destroys when x - playerX < -10.
        if (Distance > 0)
        {
            if (transform.position.x - GameCenter.instance.GetPlayer.transform.position.x > Distance)
            {
                GameCenter.instance.MyDestroy(gameObject, 0);
                MasterAudio.PlaySoundAndForget(DestroySound.laserSound);

            }

        }
        else
        {
            if (transform.position.x - GameCenter.instance.GetPlayer.transform.position.x < Distance)
            {
                GameCenter.instance.MyDestroy(gameObject, 0);
                MasterAudio.PlaySoundAndForget(DestroySound.laserSound);

            }

        }

    }
    public SpriteRenderer spriter;
    public bool IgnoreDistance;

    public void 通用_Alpha_To_1()
    {
        
        spriter.color = Color.white;
    }

    public void 通用_OnAnimationOver_删除自己()
    {
        MasterAudio.PlaySoundAndForget(DestroySound.laserSound);
        GameCenter.instance.MyDestroy(gameObject, 0);
    }
    public void 通用_Any_传递(string transmit)
    {
        this.transmit = transmit;
    }

    #endregion
    /// <summary>
    /// Stops at the first false result, so later conditions are not invoked.
    /// </summary>
    public bool RunboolFunc(List<BoolUnityEvent> condition )
    {
        foreach (var item in condition)
        {
            if (!item.Invoke())
            {
                return false;

            }
        }
        return true;
    }

    // Use this for initialization
    void Start()
    {
        // The listener is added and then invoked at once, so the start sound plays once per Start.
        StartSound.OnStart.AddListener(() => { MasterAudio.PlaySoundAndForget(StartSound.laserSound); });
        StartSound.OnStart.Invoke();
        if (RunboolFunc(JudgeOnStart))
        {
            OnStart.Invoke();
        }
    }

    void FixedUpdate()
    {
        // With no GameCenter or no player, nothing updates.
        if (GameCenter.instance?.GetPlayer&&!Stop)
        {
            // Beyond 30 units on either axis, OnUpdate runs only when IgnoreDistance is set.
            if (MyTools.GetAbs(transform.position.x - GameCenter.instance.GetPlayer.transform.position.x)>30|| MyTools.GetAbs(transform.position.y - GameCenter.instance.GetPlayer.transform.position.y) > 30)
            {
                if (IgnoreDistance)
                {
                    if (RunboolFunc(JudgeOnUpdate))
                    {
                        OnUpdate.Invoke();
                    }


                }

            }
            else
            {
                if (RunboolFunc(JudgeOnUpdate))
                {
                    OnUpdate.Invoke();
                }


            }



        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Stored before the judges run so conditions and actions see this collider.
        HealthCollider = other.GetComponent<Health>() == null ? null : other.GetComponent<Health>();
        TransformCollider = other.transform;

        // The point on the other collider's bounds nearest to this object's position.
        TriggerPoint =  other.bounds.ClosestPoint(transform.position);

        if (RunboolFunc(JudgeOnTrigger))
        {
            OnTrigger.Invoke();
        }





    }
    void OnTriggerStay2D(Collider2D other)
    {



        if ( RunboolFunc(JudgeOnTiggerStay))
        {
            OnTiggerStay.Invoke();
        }


    }
    void OnTriggerExit2D(Collider2D other)
    {



        if ( RunboolFunc(JudgeOnTiggerExit))
        {
            OnTiggerExit.Invoke();
        }

        // Cleared after the exit event, so exit handlers can still read it.
        HealthCollider = null;






    }


    void OnCollisionEnter2D(Collision2D Collider)
    {

        // Unlike trigger exit, collision exit leaves HealthCollider set. It is set before 从下方碰撞,
        // whose brick handlers read the body that hit.
        HealthCollider = Collider.gameObject.GetComponent<Health>() == null ? null : Collider.gameObject.GetComponent<Health>();
        TransformCollider = Collider.transform;
        // Only the first contact is checked, and only an exact normal y of 1 matches.
        if (Collider.contacts[0].normal.y==1)
        {
            从下方碰撞.Invoke();

        }
        if (RunboolFunc(JudgeOnImpact))
        {
            OnImpact.Invoke();
        }




    }
    void OnCollisionStay2D(Collision2D other)
    {



        if (RunboolFunc(JudgeOnStayImpact))
        {
            OnStayImpact.Invoke();
        }



    }
    void OnCollisionExit2D(Collision2D other)
    {



        if (RunboolFunc(JudgeOnImpactExit))
        {
            OnImpactExit.Invoke();
        }



    }

    void OnDrawGizmosSelected()
    {
        //判断是否在地面的射线
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + Vector3.up *HeadPosOffset, 0.2f);
        Gizmos.DrawWireSphere(transform.position + Vector3.up *FootPosOffset, 0.2f);
        Gizmos.DrawWireSphere(transform.position + Vector3.right * RightPosOffset, 0.2f);
        Gizmos.DrawWireSphere(transform.position + Vector3.right * LeftPosOffset, 0.2f);


    }
}
