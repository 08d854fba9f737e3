/*
 * Drives a boss character: it shows and updates a health bar, walks and turns back at walls, faces
 * the player, and runs timed attacks built from DOTween tweens and sequences. These attacks are a
 * diagonal dive, a spinning hammer, an arrow rain and three bullet patterns started through
 * ShootCtrl. IsAttack is the shared busy flag: the three pattern attacks start only while it is
 * false, set it, and clear it when a timer tween ends, while other steps set or clear it directly.
 * Facing is kept both in Myself.FaceDirection (1 or -1) and in the sign of the x scale, and most
 * turns update the two together. UU失败 runs once, kills running tweens and plays the defeat exit
 * that ends in GameCenter.instance.过关.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UU : MonoBehaviour
{
    /// <summary>
    /// End point of the parabolic fall played by UU失败.
    /// </summary>
    public Transform DiePos;
    public List<UbhShotCtrl> ShootCtrl;
    public Traps_怪物 Myself;
    public 怪物_直升机 Helicopter;
    /// <summary>
    /// Busy flag: UU波浪攻击, UU全屏旋转攻击 and UU节日快乐 do nothing while it is true, and UU失败 leaves it true
    /// so none of them can start again.
    /// </summary>
    public bool IsAttack;
    public GameObject Arrow;
    public GameObject Bow;
    public Slider HealthBar;
    /// <summary>
    /// True from the start of UU锤子翻转 until its final move ends; UU锤子翻转音效 plays sound only while it
    /// is set.
    /// </summary>
    public bool Is锤子翻转;
    public bool Die;
    /// <summary>
    /// Once true, UU开始对话 skips the scripted talk and only clears IsAttack.
    /// </summary>
    public bool ISSpeek;
    /// <summary>
    /// Indexed directly: entries 0 and 1 are the opening talk and entry 2 is shown on defeat, so
    /// the list needs at least three items.
    /// </summary>
    public List<GameObject> Words;
    public UbhWavingNwayShot 波浪攻击实体;
    public UbhNwayShot UU全屏旋转攻击调整角度;

    public void Start_显示血条()
    {
        HealthBar.gameObject.SetActive(true);
        HealthBar.DOValue(1, 0.5f);
    }
    public void Onupdata_更新血条()
    {
        // Fill ratio of current to maximum health, for example 50 of 200 gives 0.25.
        HealthBar.value = Myself.myself.MyHealth.CurrentHealth / Myself.myself.MyHealth.GetMaxHealth;
    }
    public void Random_Direction_Move()
    {
        SetAttackTrue();
        // Random.Range with int arguments returns 0 or 1, so each direction has an even chance: 1
        // gives -1, 0 gives 1.
        Myself.FaceDirection = Random.Range(0, 2) == 1 ? -1 : 1;
        Direction_Move(Myself.FaceDirection);
    }
    public void Direction_Move(float Direction)
    {
        // Direction becomes the facing. Negative x scale means facing right, positive x scale
        // means facing left.
        Myself.FaceDirection = Direction;
        // Only exactly -1 takes this branch; any other value, including 0, gets the negative x
        // scale.
        if (Myself.FaceDirection == -1)
        {
            transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else
        {
            transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        // Speed is facing times 10, so facing -1 walks at (-10, 0).
        Myself.myself.WalkSpeed = new Vector2(Myself.FaceDirection * 10, 0);
    }
    public void Stop_Random_Direction_Move()
    {
        SetAttackFalse();
        Myself.myself.WalkSpeed = Vector2.zero;
    }
    public void UU_Update_移动()
    {
        // Two short rays, 0.05 long, start at the side offsets half a unit up and look for a wall
        // on each side.
        RaycastHit2D HitLeft = MyTools.CreateOffsetRaycast(transform.position, new Vector2(Myself.myself.LeftPosOffset, 0.5f), Vector2.left, 0.05f, 64);
        RaycastHit2D HitRight = MyTools.CreateOffsetRaycast(transform.position, new Vector2(Myself.myself.RightPosOffset, 0.5f), Vector2.right, 0.05f, 64);
        if (HitLeft || HitRight)
        {
            // The walk turns only when it is moving toward the wall that was hit, so it is not
            // flipped back each frame while the ray still touches.
            if (HitLeft && Myself.myself.WalkSpeed.x < 0)
            {
                Myself.myself.WalkSpeed = new Vector2(-Myself.myself.WalkSpeed.x, Myself.myself.WalkSpeed.y);
                transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                Myself.FaceDirection = 1;//加入面朝方向变量以供射箭使用
            }
            else if (HitRight && Myself.myself.WalkSpeed.x > 0)
            {
                Myself.myself.WalkSpeed = new Vector2(-Myself.myself.WalkSpeed.x, Myself.myself.WalkSpeed.y);
                transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                Myself.FaceDirection = -1;//加入面朝方向变量以供射箭使用
            }
        }
        // Stop halts the movement but not the wall check above, so a turn can still happen while
        // standing.
        if (!Myself.myself.Stop)
        {
            transform.Translate(Myself.myself.WalkSpeed * Time.deltaTime);
        }
    }
    public void UU面向玩家()
    {
        if (GameCenter.instance.GetPlayer)
        {
            // Mathf.Sign returns 1 for 0, so a player level with the gun counts as being to the
            // right.
            float Direction = Mathf.Sign(GameCenter.instance.GetPlayer.transform.position.x - Helicopter.Gun.position.x);
            if (Direction < 0)
            {
                Myself.FaceDirection = -1;
                transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else if (Direction > 0)
            {
                Myself.FaceDirection = 1;
                transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
        }
    }
    public void UU射箭斜下()
    {
        // The ray goes down and forward in the facing direction with no length limit, and the dive
        // aims one unit above where it hits.
        RaycastHit2D HitDown = MyTools.CreateOffsetRaycast(transform.position, new Vector2(Myself.myself.FootPosOffset, 0f), Vector2.down + Vector2.right * Myself.FaceDirection, Mathf.Infinity, 64);
        // Duration is distance over 30, a steady 30 units per second: a 15 unit dive takes 0.5 s.
        transform.DOMove(HitDown.point + new Vector2(0, 1), Vector2.Distance(HitDown.point, transform.position) / 30).SetEase(Ease.Linear).OnComplete(() =>
        {
            Instantiate(GameCenter.instance.AllPrefab["UU子弹撞击"]).transform.position = transform.position + Vector3.up * Myself.myself.FootPosOffset;//播放箭落到地上的特效
            Myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            // The body is made dynamic only for this bounce and turned static again one second
            // later.
            Myself.myself.MyRigidbody2D.AddForce(new Vector2(Myself.FaceDirection * 300, 700));
            Helicopter.animator.Play("flyattackover");
            MasterAudio.PlaySound("撞墙");
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                Myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
                // A coin flip picks the next step: rise back to y -74.19 and clear IsAttack, or
                // walk back with the hammer until HammerEnd plays after 2 to 4 s.
                if (Random.Range(0, 2) == 0)
                {
                    Helicopter.animator.Play("risingup");
                    transform.DOMoveY(-74.19f, 2f).OnComplete(delegate ()
                    {
                        IsAttack = false;
                    });
                }
                else
                {
                    Helicopter.animator.Play("HammerBegin");
                    // The walk turns back against the dive's facing direction.
                    Direction_Move(-Myself.FaceDirection);
                    DOTween.Sequence().AppendInterval(Random.Range(2f, 4f)).AppendCallback(() =>
                    {
                        Helicopter.animator.Play("HammerEnd");
                    });
                }
            });
        });
    }
    public void 播放音效(string Soundname)
    {
        MasterAudio.PlaySound(Soundname);
    }
    public void UU锤子翻转音效()
    {
        // Two sounds, the second 0.3 s after the first.
        if (Is锤子翻转)
        {
            MasterAudio.PlaySound("撞墙");
            DOTween.Sequence().AppendCallback(() =>
            {
                MasterAudio.PlaySound("风吹");
            }).SetDelay(0.3f);
        }
    }
    public void UU锤子翻转()
    {
        Is锤子翻转 = true;
        IsAttack = true;
        float time = 0;
        Vector2 speed = new Vector2(20, 20);
        // First tilt 90 degrees toward the facing side, then let physics take over and throw the
        // body down and forward with force 1000.
        transform.DORotate(new Vector3(0, 0, 90f * Myself.FaceDirection), 0.5f).OnComplete(() =>
        {
            Myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            Myself.myself.MyRigidbody2D.AddForce((Vector2.right * Myself.FaceDirection + Vector2.down).normalized * 1000f);
            MasterAudio.PlaySound("风吹");
            // The float tween is only a timer; int arguments make Random.Range give 3, 4 or 5
            // seconds.
            DOTween.To(() => time, X => time = X, 1f, Random.Range(3, 6)).OnUpdate(() =>
            {
                transform.Rotate(0f, 0f, 720 * Time.deltaTime);
                // Each frame clamps both velocity axes to -20..20 while the body spins at 720
                // degrees per second.
                Myself.myself.MyRigidbody2D.velocity = new Vector2(Mathf.Clamp(Myself.myself.MyRigidbody2D.velocity.x, -speed.x, speed.x), Mathf.Clamp(Myself.myself.MyRigidbody2D.velocity.y, -speed.y, speed.y));
            }).OnComplete(() =>
            {
                Myself.myself.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
                transform.DORotate(new Vector3(0, 0, 90f * Myself.FaceDirection), 1f);
                // After the spin the body is static again and is moved to a fixed spot before
                // rotation resets and Is锤子翻转 is cleared.
                transform.DOMove(new Vector3(145.88f, -74.19f), 1f).OnComplete(() =>
                {
                    transform.DORotate(new Vector3(0, 0, 0f), 0.2f);
                    Helicopter.animator.Play("HammerRotateEnd");
                    Is锤子翻转 = false;
                });
            });
        });
    }
    public void UU失败()
    {
        // The Die guard makes the defeat sequence run once even if this is called again.
        if (!Die)
        {
            Die = true;
            IsAttack = true;
            DOTween.ClearCachedTweens();
            // Kills every DOTween tween in the game without completing it, so pending attack
            // callbacks never fire.
            DOTween.KillAll(false);
            foreach (var p in Words)
            {
                p.SetActive(false);
            }
            MyTools.CreateOffsetRaycast(transform.position, new Vector2(Myself.myself.FootPosOffset, 0f), Vector2.down, Mathf.Infinity, 64);
            // Both shot components stop their coroutines so no new bullets are fired after defeat.
            UU全屏旋转攻击调整角度.StopAllCoroutines();
            波浪攻击实体.StopAllCoroutines();
            Myself.myself.MyHealth.God = true;
            Helicopter.animator.Play("Defeat");
            // The arc peaks 4 units above the midpoint to DiePos and lasts distance over 10, so a
            // 20 unit fall takes 2 s.
            MyTools.抛物线(transform.position, (transform.position + DiePos.position) / 2 + Vector3.up * 4, DiePos.position, Vector2.Distance(transform.position, DiePos.position) / 10, transform).OnComplete(() =>
            {
                transform.DOShakePosition(0.5f, 0.1f, 10, 90, false, true);
                DOTween.Sequence().AppendInterval(2f).AppendCallback(() =>
                {
                    // Two seconds after landing, the player loses control and becomes invincible
                    // for the exit.
                    GameCenter.instance.GetPlayer.CanControl = false;
                    GameCenter.instance.GetPlayer.myhealth.God = true;
                    Helicopter.animator.Play("risingup");
                }).Append(transform.DOMoveY(transform.position.y + 9, 0.5f)).AppendCallback(() =>
                {
                    // Negative x scale makes the boss face right before it flies 30 units to the
                    // right over 5 s.
                    transform.localScale = new Vector3(-MyTools.GetAbs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                    Helicopter.animator.Play("fly");
                    Words[2].SetActive(true);
                    Words[2].transform.localScale = new Vector3(-MyTools.GetAbs(Words[2].transform.localScale.x), Words[2].transform.localScale.y, Words[2].transform.localScale.z);

                    transform.DOMoveX(transform.position.x + 30, 5f).OnComplete(() =>
                    {
                        GameCenter.instance.过关();
                    });
                });
            });
        }
    }
    public void UU技能释放完毕()
    {
        // Stops walking, rises to the resting height y -74.19 over 2 s, and only then clears
        // IsAttack.
        Myself.myself.WalkSpeed = Vector2.zero;
        Helicopter.animator.Play("risingup");
        transform.DOMoveY(-74.19f, 2f).OnComplete(delegate ()
        {
            IsAttack = false;
        });
    }
    public void UU释放箭雨()
    {
        IsAttack = true;
        // Twenty bullets spread from the boss to x offsets of (i - 10) * 6, from -60 to +54, over
        // 1 s.
        bullet[] Arrows = new bullet[20];
        for (int i = 0; i < 20; i++)
        {
            Arrows[i] = Instantiate(GameCenter.instance.AllPrefab[Helicopter.BulletData.子弹类型.ToString()]).GetComponent<bullet>();
            Arrows[i].transform.position = transform.position;
            Arrows[i].transform.DOMove(transform.position + new Vector3((i - 10) * 6, 0), 1f);
        }
        MasterAudio.PlaySound("水滴出现");
        float Rotatetime = 0f;
        // A 1 s timer tween waits for the spread, then after another second every bullet is
        // launched, each with its sound at a random delay of 0 to 0.7 s.
        DOTween.To(() => Rotatetime, X => Rotatetime = X, 1, 1).OnComplete(() =>
        {
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                foreach (var p in Arrows)
                {
                    p.InitHaveFace(Helicopter.BulletData);
                    MasterAudio.PlaySound("条子", 1f, null, Random.Range(0f, 0.7f));
                }
            }).AppendInterval(2).AppendCallback(() =>
            {
                // IsAttack clears about 4 s after the arrow rain begins.
                IsAttack = false;
            });
        });//为了不用携程 用不了就只能取巧
    }
    public void SetIssSpeak()
    {
        ISSpeek = true;
    }
    public void UU开始对话()
    {
        if (!ISSpeek)
        {
            // Timeline: at 2 s Words[0] shows and the player is frozen, at 4 s drink plays, at 6 s
            // Words[1] replaces it, and at 10 s control and IsAttack are restored.
            DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
            {
                Words[0].SetActive(true);
                GameCenter.instance.GetPlayer.CanControl = false;
            }).AppendInterval(2).AppendCallback(() =>
             {
                 Helicopter.animator.Play("drink");
             }).AppendInterval(2).AppendCallback(() =>
             {
                 Words[0].SetActive(false);
                 Words[1].SetActive(true);
             }).AppendInterval(4).AppendCallback(() =>
             {
                 Words[1].SetActive(false);
                 GameCenter.instance.GetPlayer.CanControl = true;
                 IsAttack = false;
             });
        }
        else
        {
            IsAttack = false;
        }
    }
    public void UU波浪攻击()
    {
        if (!IsAttack)
        {
            Helicopter.animator.Play("risingup");
            IsAttack = true;
            float Shooting = 0f;
            ShootCtrl[0].StartShotRoutine(0f);
            // The float tween serves as a 10 s timer for the wave pattern started on ShootCtrl[0].
            DOTween.To(() => Shooting, X => Shooting = X, 1, 10).OnComplete(() =>
            {
                IsAttack = false;
            });
        }
    }
    public void UU全屏旋转攻击()
    {
        if (!IsAttack)
        {
            Helicopter.animator.Play("risingup");
            IsAttack = true;
            float Shooting = 0f;
            ShootCtrl[1].StartShotRoutine(0f);
            // Turn acceleration is opposite to facing, so facing 1 gives -60.
            UU全屏旋转攻击调整角度.m_accelerationTurn = -Myself.FaceDirection * 60;
            DOTween.To(() => Shooting, X => Shooting = X, 1, 8).OnUpdate(() =>
            {
                // The center angle grows 10 degrees per second, about 80 degrees over the 8 s
                // attack.
                UU全屏旋转攻击调整角度.m_centerAngle += Time.deltaTime * 10;
            }).OnComplete(() =>
            {
                IsAttack = false;
            });
        }
    }
    public void UU节日快乐()
    {
        if (!IsAttack)
        {
            Helicopter.animator.Play("risingup");
            IsAttack = true;
            float Shooting = 0f;
            ShootCtrl[2].StartShotRoutine(0f);
            // Shortest pattern: ShootCtrl[2] runs for a 4.5 s timer before IsAttack clears.
            DOTween.To(() => Shooting, X => Shooting = X, 1, 4.5f).OnComplete(() =>
            {
                IsAttack = false;
            });
        }
    }
    public void SetAttackFalse()
    {
        IsAttack = false;
    }
    public void SetAttackTrue()
    {
        IsAttack = true;
    }
}
