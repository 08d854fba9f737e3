/*
 * Drives a 2D platformer character each frame from keyboard and axis input: horizontal motion
 * stopped by short side raycasts, counted jumps, held-key shooting with a cooldown, facing flips
 * that rescale the body, and ground checks from two downward rays. Update runs these steps only
 * while CanControl is true. Their order matters because Move may zero input_horizontal before
 * AutoFace reads it. Collision callbacks reset or raise jumpCount, which Input_Gesture compares
 * against MaxJumpCount. Stop halts translation and facing and freezes the animator, and
 * PlayerOnDie hands control to GameCenter for a restart.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool CanControl = true;
    public Rigidbody2D Myrigidbody2d;
    public Animator Myanimator;
    public Transform MyTransform;
    public Transform ShootPos;
    public Transform HeadPos;
    public float LeftPosOffset;
    public float RightPosOffset;
    public GameObject ColliderObj ;
    bool stop;

    /// <summary>
    /// Setting Stop also sets the animator speed to 0 or 1, so freezing the player freezes its
    /// animation in the same step.
    /// </summary>
    public bool Stop 
    { get 
      {
         return stop; 

        } 
        set
        {
          stop = value;
            
            if (value)
            {
                Myanimator.speed = 0;

            }
            else
            {
                Myanimator.speed = 1;

            }

        }
    }
    /// <summary>
    /// Set by Update's downward rays only once vertical velocity is exactly zero, and cleared on
    /// the first frame neither ray hits.
    /// </summary>
    public bool IsGround;
    public int MaxJumpCount = 1;
    [Tooltip("移动速度")]
    [SerializeField]
    float MoveSpeed=6;
    [Tooltip("面朝方向")]
    public int FaceDirection=1;
    [Tooltip("跳跃强度")]
    public Vector2 JumpStrenth = new Vector2(0,100);
    /// <summary>
    /// Jumps used since landing. OnCollisionStay2D resets it to 0 when vertical speed is near zero,
    /// and leaving layer 6 or 10 with 0 raises it to 1, so walking off an edge uses up a jump.
    /// </summary>
    int jumpCount;
    float input_horizontal;
 
    [Tooltip("身体大小")]
    [SerializeField]
    List<Vector3> MyBodySize;

    float size = 1;

    public float Size
    {
        get { return size; }

        // Setting 3 stores 2 and setting 0.5 stores 1.
        set { size = Mathf.Clamp(value, 1, 2); }
    }
    public bool Shoot;
    [Tooltip("攻击CD")]
    public float AttackCD;
    public bullet shootedbullet;
    public 子弹数据 BulletData;
    public Health myhealth;
/// <summary>
/// True while either downward ray hits a collider tagged OneGround; Input_Gesture needs it to let
/// down-plus-jump drop through a platform.
/// </summary>
bool IsOneGround;



    // Update is called once per frame
    void Update()
    {
        // Read before the CanControl check; Move may later zero it when the player pushes into a
        // wall.
        input_horizontal = Input.GetAxis("Horizontal");
        if (CanControl)
        {
            Move();
            Input_Gesture();
            ShootBullet();
            AutoFace();
            JudgeIsFall();
            // Each ray starts 0.2 beyond its side offset and 0.1 up and is cast 0.2 down against
            // layers 6 and 10 (mask bits 1<<6 and 1<<10); a hit from either one counts as standing
            // on something.
            RaycastHit2D Left=MyTools.CreateOffsetRaycast(transform.position, new Vector2(LeftPosOffset-0.2f, 0.1f), Vector2.down, .2f,(1 << 6) | (1 << 10));
            RaycastHit2D Right = MyTools.CreateOffsetRaycast(transform.position, new Vector2(RightPosOffset+0.2f, 0.1f), Vector2.down, .2f,(1 << 6) | (1 << 10));
            if (Left||Right)
            {
                // Requiring exactly zero vertical velocity keeps a ray hit while still rising or
                // falling from setting IsGround.
                if (MyTools.GetAbs(Myrigidbody2d.velocity.y)==0&& !IsGround)
                {
                    IsGround = true;
                }
                if (Left&&Left.collider.CompareTag("OneGround"))
                {
                    IsOneGround = true;
                }
                else if (Right && Right.collider.CompareTag("OneGround"))
                {
                    IsOneGround = true;
                }
                else
                {
                    IsOneGround = false;
                }
            }
            else
            {
                // Both flags clear together on the frame the player leaves the ground.
                if (IsGround)
                {
                    IsGround = false;
                    IsOneGround = false;

                }

            }
            // The cooldown counts down only while CanControl is true; ShootBullet fires again once
            // it is at or below zero.
            if (AttackCD>0)
            {
                AttackCD -= Time.deltaTime;

            }

        }


    }

    /// <summary>
    /// Casts 0.05-unit rays left and right from half a unit up at each side offset. A hit on the
    /// side the input pushes toward zeroes input_horizontal, so the player neither translates into
    /// the wall nor flips in AutoFace, and the animator's Move parameter gets 0.
    /// </summary>
    public void Move()
    {
        RaycastHit2D Left = MyTools.CreateOffsetRaycast(transform.position, new Vector2(LeftPosOffset , 0.5f), Vector2.left,0.05f, (1 << 6) | (1 << 10));
        RaycastHit2D Right = MyTools.CreateOffsetRaycast(transform.position, new Vector2(RightPosOffset , 0.5f), Vector2.right, 0.05f, (1 << 6) | (1 << 10));

        if (Left||Right)
        {
              if (Left&&input_horizontal < 0)
            {
                input_horizontal = 0;

            }
              if (Right && input_horizontal > 0)
            {
                input_horizontal = 0;

            }


        }

        if (!Stop)
        {
            // Moves the transform directly rather than the rigidbody: at MoveSpeed 6 and input 1,
            // a 1/60 s frame moves 0.1 units.
            transform.Translate((input_horizontal * Time.deltaTime * MoveSpeed), 0f, 0f);
            Myanimator.SetFloat("Move", input_horizontal);
        }


    }

    /// <summary>
    /// Fires while Shoot is held and the cooldown has run out. The prefab is looked up in
    /// GameCenter.instance.AllPrefab by the string form of BulletData's bullet type, so each type
    /// needs a matching key.
    /// </summary>
    public void ShootBullet()
    {
        if (AttackCD<=0&&Shoot)
        {
            shootedbullet = Instantiate(GameCenter.instance.AllPrefab[BulletData.子弹类型.ToString()],ShootPos.position, transform.rotation).GetComponent<bullet>();
            shootedbullet.InitHaveFace(BulletData);
            shootedbullet.tag = "Player";
            // The offset is mirrored on x by FaceDirection: an Offset of (0.5, 0.2) while facing
            // left moves the bullet by (-0.5, 0.2).
            Vector3 Offset = Vector2.right * shootedbullet.SelfBulletData.Offset.x * FaceDirection + Vector2.up * shootedbullet.SelfBulletData.Offset.y;
            shootedbullet.transform.position += Offset;
            // The new cooldown is the spawned bullet's AttackCD plus the player's. It is clamped
            // to 0.1..100, so 0.3 plus -0.5 gives -0.2 and is raised to 0.1.
            AttackCD = Mathf.Clamp(shootedbullet.SelfBulletData.AttackCD + BulletData.AttackCD,0.1f,100);
        }


    }
    public void Input_Gesture()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            Shoot = true;

        }
        if (Input.GetKeyUp(KeyCode.J))
        {
            Shoot = false;

        }
        if (Input.GetKeyDown(KeyCode.R))
        {

            GetComponent<Health>().Dodelta(-99999);
          
        }

        // Releasing Space while a jump is counted cuts upward velocity, which gives a shorter hop.
        if (Input.GetKeyUp(KeyCode.Space)&& jumpCount > 0)
        {
            CancelJump();
        }
        // A jump needs the vertical axis not pressed down. Down-plus-jump on a OneGround surface
        // with no jumps used turns the PolygonCollider2D into a trigger instead, and
        // OnTriggerExit2D makes it solid again after the player passes through.
        if (Input.GetAxis("Vertical") >= 0 && Input.GetButtonDown("Jump") && jumpCount < MaxJumpCount)
        {
            Jump();
        }
        else if (IsOneGround && Input.GetAxis("Vertical") < 0 && Input.GetButtonDown("Jump") && jumpCount <= 0)
        {
            GetComponent<PolygonCollider2D>().isTrigger = true;

        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            Shoot = true;

        }

    }

    /// <summary>
    /// Only nonzero input changes facing, so releasing the keys keeps the last direction; the
    /// direction is copied into BulletData so later shots travel the same way.
    /// </summary>
    public void AutoFace()
    {

        if (!Stop)
        {

            if (input_horizontal < 0)
            {
                FaceDirection = -1;
                BulletData.FaceDirection = FaceDirection;
                MyTransform.localScale = MyBodySize[0] * Size;


            }
            else if (input_horizontal > 0)
            {
                FaceDirection = 1;
                BulletData.FaceDirection = FaceDirection;
                MyTransform.localScale = MyBodySize[1] * Size;


            }

        }
    }

    /// <summary>
    /// Velocity is zeroed before the force so a fall does not cancel the bounce; JumpStrenth
    /// (0,100) gives (0,50). It also uses up one jump.
    /// </summary>
    public void Mini_Jump()
    {
        MasterAudio.PlaySound("马里奥踩人");
        Myanimator.Play("jump_before", 0, 0f);
        Myrigidbody2d.velocity = Vector2.zero;

        Myrigidbody2d.AddForce(JumpStrenth / 2);
        jumpCount++;


    }

    /// <summary>
    /// Zeroing velocity before AddForce makes every jump, the second included, start from rest
    /// whatever the current fall speed.
    /// </summary>
    public void Jump()
    {
        Myanimator.Play("jump_before", 0, 0f);
        Myrigidbody2d.velocity = Vector2.zero;
        jumpCount++;
        Myrigidbody2d.AddForce(JumpStrenth);
        // jumpCount is already incremented, so 1 plays the first-jump sound and 2 or more the second.
        if (jumpCount < 2)
        {
            MasterAudio.PlaySoundAndForget("jump1");
        }
        else
        {
            MasterAudio.PlaySoundAndForget("jump2");

        }
    }

    /// <summary>
    /// Falling faster than 2 units per second switches to the fall animation through CancelJump,
    /// which leaves a downward velocity untouched.
    /// </summary>
    public void JudgeIsFall()
    {
        if (Myrigidbody2d.velocity.y < -2)
        {
            CancelJump();


        }


    }

    /// <summary>
    /// Called both when Space is released and when falling; it zeroes both velocity axes, but only
    /// while moving upward.
    /// </summary>
    public void CancelJump()
    {
        Myanimator.Play("jump_fall");
        if (Myrigidbody2d.velocity.y > 0)
        {
            Myrigidbody2d.velocity = Vector2.zero;
        }


    }

    /// <summary>
    /// Any contact with vertical speed at most 0.2 counts as landed and resets jumps, including
    /// contact with a wall while vertical motion is near zero.
    /// </summary>
    private void OnCollisionStay2D(Collision2D other)
    {
        if (CanControl)
        {
            if (MyTools.GetAbs(Myrigidbody2d.velocity.y) <= .2f)
            {
                jumpCount = 0;
                Myanimator.Play("move");
            }

        }

    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (CanControl)
        {
            ColliderObj = other.gameObject;
        }

    }
    /// <summary>
    /// ColliderObj is cleared even when CanControl is false. Leaving layer 6 or 10 without jumping
    /// counts as one jump, so with MaxJumpCount 2 an edge walk-off leaves one air jump.
    /// </summary>
    private void OnCollisionExit2D(Collision2D other)
    {
        ColliderObj = null;
        if (CanControl)
        {
            if (other.gameObject.layer == 6 || other.gameObject.layer == 10)
            {
                if (jumpCount == 0)
                {
                    jumpCount++;
                }

            }
        }

    }

    /// <summary>
    /// Makes the collider solid again after a drop-through; this runs on leaving any trigger
    /// overlap.
    /// </summary>
    private void OnTriggerExit2D(UnityEngine.Collider2D other)
    {
        if (CanControl)
        {
            GetComponent<PolygonCollider2D>(). isTrigger = false;
            ;


        }

    }

    /// <summary>
    /// The player reference is cleared first. A Blood effect is spawned and destroyed after 6
    /// seconds, the static death count goes up and music stops before this object is destroyed and
    /// the level restarts.
    /// </summary>
    public void PlayerOnDie()
    {
        GameCenter.instance.GetPlayer = null;
        Destroy(Instantiate(GameCenter.instance.AllPrefab["Blood"], transform.position, transform.rotation),6);
        GameCenter.DieCount++;
        GameCenter.instance.CloseAllBgm();

        GameCenter.instance.MyDestroy(gameObject, 0);
        GameCenter.instance.Restart();
    }

    /// <summary>
    /// The spheres mark the head point and the raw side offsets, not the shifted origins the rays
    /// in Update and Move use.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        //判断是否在地面的射线
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(HeadPos.position, 0.05f);
        Gizmos.DrawWireSphere(transform.position + Vector3.right * RightPosOffset, 0.05f);
        Gizmos.DrawWireSphere(transform.position + Vector3.right * LeftPosOffset, 0.05f);

    }
}
