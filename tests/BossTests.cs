/*
 * Xunit tests that run helicopter, boss (UU) and UFO laser components frame by frame and check the
 * results. Each test builds its objects through In, which runs Scenes.Begin and the builder inside
 * Load. Methods are then hooked by name to Traps or Health events with AddPersistentListener, or
 * called directly. Engine.Frames advances time, and the asserts read positions, clones found by
 * At, sound plays counted by Played, animator states and flags. Heli gives the shared base of
 * Traps, Health, Animator, Gun and ShootPos, Boss puts a UU on top of one, and Ufo builds a laser
 * with its own Health.
 */
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    public BossTests()
    {
        // Each space-separated name is handed to Scenes.Asset; the tests later look for clones of
        // these names with At.
        foreach (var n in "飞机爆炸 道具_免疫子弹 坦克爆炸 道具_跟踪 UU子弹撞击".Split()) Scenes.Asset(n);
    }

    static 怪物_直升机 Heli(float x, float y)
    {
        var go = Scenes.Make("H", x, y, Scenes.EnemyLayer);
        var t = go.AddComponent<Traps>();
        var h = go.AddComponent<怪物_直升机>();
        (h.myself = go.AddComponent<Traps_怪物>()).myself = t;
        (t.MyRigidbody2D = go.AddComponent<Rigidbody2D>()).bodyType = RigidbodyType2D.Static;
        t.MyHealth = go.AddComponent<Health>();
        h.animator = go.AddComponent<Animator>();
        h.Gun = Scenes.Make("G", x, y).transform;
        h.ShootPos = Scenes.Make("P", x, y - 1.5f).transform;
        // Gun and ShootPos are made as separate objects at the helicopter's coordinates, with
        // ShootPos 1.5 lower. The chained assignment then parents both to the helicopter.
        h.Gun.parent = h.ShootPos.parent = go.transform;
        return h;
    }

    static UU Boss(float x, float y)
    {
        // UU sits on a full helicopter, so it shares that object's Traps, Health and Animator, and
        // Myself is the helicopter's Traps_怪物.
        var h = Heli(x, y);
        var g = h.gameObject;
        var u = g.AddComponent<UU>();
        u.Myself = (u.Helicopter = h).myself;
        // Boss(4, 3) puts DiePos at (14, 3), and Defeat_once_to_level_complete expects the boss at
        // exactly that point 100 frames after its death.
        u.DiePos = Scenes.Make("D", x + 10, y).transform;
        for (int i = 0; i < 3; i++)
        {
            // The controllers are named S0 to S2, and the attack test expects the error log to
            // name them in that order.
            u.ShootCtrl.Add(Scenes.Make("S" + i, 0, 0).AddComponent<UbhShotCtrl>());
            u.Words.Add(new GameObject());
        }
        u.波浪攻击实体 = g.AddComponent<UbhWavingNwayShot>();
        u.UU全屏旋转攻击调整角度 = g.AddComponent<UbhNwayShot>();
        return u;
    }

    static 飞碟的激光 Ufo()
    {
        var go = Scenes.Make("U", -3, 3.5f);
        var l = go.AddComponent<飞碟的激光>();
        l.line = go.AddComponent<LineRenderer>();
        l.point1 = go.transform;
        // Killing the UFO through this Health reaches 飞碟死亡 by name. The laser starts at the UFO's
        // position, (-3, 3.5).
        go.AddComponent<Health>().OnDie.AddPersistentListener(l, "飞碟死亡");
        return l;
    }

    static R In<R>(System.Func<R> build)
    {
        R r = default;
        // r is only set if Load invokes the lambda; otherwise the default of R is returned.
        Load(() => { Scenes.Begin(); r = build(); });
        return r;
    }

    static Traps T(Component c) => c.GetComponent<Traps>();
    /// <summary>
    /// First throws when no "(Clone)" of that name exists, so calling At also asserts that the
    /// clone was spawned.
    /// </summary>
    static Vector3 At(string n) => Object.FindObjectsOfType<Transform>().First(t => t.name == n + "(Clone)").position;
    /// <summary>
    /// Counts every play of that sound so far, not just the most recent ones.
    /// </summary>
    static int Played(string s) => MasterAudio.Played.Count(p => p == s);

    [Fact]
    public void Flyover_aims_and_shoots_with_cooldown()
    {
        var h = In(() => Heli(-4, 3));
        T(h).OnUpdate.AddPersistentListener(h, "OnUpdate_飞越", "1,0");
        Engine.Frames(50);
        // Starting from x = -4, the helicopter is expected to end 1 unit to the right after 50
        // frames.
        Assert.Equal(-3, h.transform.position.x, 3);
        Assert.Equal(4, Object.FindObjectsOfType<bullet>().Length);
        // The stub's eulerAngles adds 360 to negative angles, so 315 means the gun has turned
        // -45°.
        Assert.Equal(315, h.Gun.rotation.eulerAngles.z, 2d);
    }

    [Fact]
    public void Shot_starts_arm_cd_alien_random_cd()
    {
        Transform n = null;
        var h = In(() =>
        {
            var c = Heli(-4, 3);
            n = Scenes.Make("N", 2, 7).transform;
            var a = c.伸长系 = n.gameObject.AddComponent<怪物_长臂食人花>();
            a.line = n.gameObject.AddComponent<LineRenderer>();
            (a.Point1 = a.Point2 = Scenes.Make("P", 2, 7).transform).parent = n;
            T(c).OnUpdate.AddPersistentListener(c, "OnUpdate_炮弹射击", 1f);
            T(c).OnUpdate.AddPersistentListener(a, "头的高度相同");
            // c is reused here. The first helicopter stays reachable only through its listeners,
            // and h becomes the second one.
            c = Heli(3, 0.5f);
            T(c).ImpactCollider = c.myboxcollider = c.gameObject.AddComponent<BoxCollider2D>();
            T(c).OnStart.AddPersistentListener(c, "外星人随机子弹CD", 2f);
            T(c).OnUpdate.AddPersistentListener(c, "外星人射击动画", 5f);
            return c;
        });
        Assert.Equal(0, Played("外星人笑"));
        Engine.Frames(47);
        Assert.Equal(7, n.position.y);
        Engine.Frames(53);
        // n stays at y 7 for 47 frames, and by frame 100 it has dropped to 5.68.
        Assert.Equal(5.68f, n.position.y);
        Assert.Equal(1, Played("外星人笑"));
        Assert.True(T(h).Stop && h.animator.GetCurrentAnimatorStateInfo(0).IsName("shoot") && h.transform.localScale.x < 0);
    }

    [Fact]
    public void Deaths_spawn()
    {
        var (h, k) = In(() => (Heli(-4, 3), Heli(4, 3)));
        T(h).MyHealth.OnDie.AddPersistentListener(h, "飞机_死亡");
        T(k).MyHealth.OnDie.AddPersistentListener(k, "坦克_死亡");
        T(h).MyHealth.Dodelta(-1);
        T(k).MyHealth.Dodelta(-1);
        // These clones are checked before any frame runs, so they must spawn inside Dodelta
        // itself. Deactivation is only expected after one frame.
        Assert.Equal(new Vector3(-4, 3), At("飞机爆炸"));
        Assert.Equal(new Vector3(-4, 3), At("道具_免疫子弹"));
        Assert.Equal(new Vector3(4, 3), At("坦克爆炸"));
        Engine.Frames(1);
        Assert.False(h.gameObject.activeSelf);
    }

    [Fact]
    public void Beam_by_Angle_kills_layer_14()
    {
        var l = In(Ufo);
        Assert.Equal(new Vector3(-3, 0), l.line.GetPosition(1));
        l.激光角度("45,0,1,0");
        Engine.Frames(2);
        // (-0.5, 1) minus the start (-3, 3.5) is (2.5, -2.5), so the beam now points 45° away from
        // straight down.
        Assert.Equal(new Vector3(-0.5f, 1), l.line.GetPosition(1));
        Assert.True(Scenes.Player.myhealth.Die());
    }

    [Fact]
    public void Final_attack_3_passes_sweep_off()
    {
        var l = In(Ufo);
        CommaDecimals();
        Scenes.Player.myhealth.God = true;
        l.飞碟最后的攻击();
        Engine.Frames(460);
        Assert.Equal(3, Played("激光2"));
        Engine.Frames(30);
        Assert.Equal(4, Played("激光2"));
        Assert.Equal(40.6, l.Angle, 0.5);
        Engine.Frames(180);
        Assert.True(l.stop && !l.line.enabled && l.Angle == 0);
        // By this point 1180 frames (460 + 30 + 180 + 510) have run since the attack began.
        Engine.Frames(510);
        Assert.Equal(200, l.transform.position.x, 1);
        Assert.False(l.gameObject.activeSelf);
    }

    [Fact]
    public void Death_spawns_and_skips_sweep()
    {
        var l = In(Ufo);
        Scenes.Player.myhealth.God = true;
        l.飞碟最后的攻击();
        Engine.Frames(100);
        l.GetComponent<Health>().Dodelta(-1);
        Engine.Frames(600);
        // A living UFO plays 激光2 three times by frame 460. A single play here shows that death at
        // frame 100 cuts the attack short.
        Assert.Equal(1, Played("激光2"));
        // The clones are compared with where the UFO is after all the frames, not with its
        // starting point.
        Assert.Equal(l.transform.position, At("飞机爆炸"));
        Assert.Equal(l.transform.position, At("道具_跟踪"));
    }

    [Fact]
    public void Tree_plays_arrow_rain_of_20()
    {
        var u = In(() => Boss(-3, 3));
        var t = new PlayAnimation { Animationname = new SharedString { Value = "arrow" }, gameObject = u.gameObject };
        t.OnStart();
        u.UU释放箭雨();
        // This array is captured before any frame runs, so all 20 arrows must exist as soon as
        // UU释放箭雨 returns.
        var a = Object.FindObjectsOfType<bullet>();
        Engine.Frames(50);
        Assert.Equal(20, a.Length);
        Engine.Frames(145);
        Assert.Equal(20, Played("条子"));
        // The task is expected to still be running at frame 195 and to succeed by frame 205.
        Assert.Equal(TaskStatus.Running, t.OnUpdate());
        Engine.Frames(10);
        Assert.Equal(TaskStatus.Success, t.OnUpdate());
    }

    [Fact]
    public void Attacks_if_idle_clear_in_10_8_4_5_s()
    {
        var u = In(() => Boss(-3, 3));
        var e = new System.IO.StringWriter();
        // All error output goes to e from here on, and the assert compares the whole text
        // collected so far.
        System.Console.SetError(e);
        u.UU面向玩家();
        System.Action[] a = { u.UU波浪攻击, u.UU全屏旋转攻击, u.UU节日快乐 };
        int[] f = { 500, 400, 225 };
        var log = "";
        for (int i = 0; i < 3; i++)
        {
            a[i]();
            // A second attack is started at once, but the expected log gains only S{i}'s line, so
            // that second call must start nothing.
            a[(i + 1) % 3]();
            Assert.Equal(log += $"S{i}: shot routine started\n", e.ToString());
            // The frame counts 500, 400 and 225 match the 10, 8 and 4.5 seconds in the test name
            // at 50 frames a second. IsAttack must still hold 3 frames before the end and be clear
            // 2 frames after it.
            Engine.Frames(f[i] - 3);
            Assert.True(u.IsAttack);
            Engine.Frames(5);
            Assert.False(u.IsAttack);
        }
        Assert.Equal(-60, u.UU全屏旋转攻击调整角度.m_accelerationTurn);
        Assert.Equal(80, u.UU全屏旋转攻击调整角度.m_centerAngle, 0.5);
    }

    [Fact]
    public void Defeat_once_to_level_complete()
    {
        var u = In(() => Boss(4, 3));
        T(u).JudgeOnUpdate.Add(new BoolUnityEvent { target = u.Myself, methodName = "Judge_死亡_正" });
        T(u).OnUpdate.AddPersistentListener(u, "UU失败");
        u.UU波浪攻击();
        T(u).MyHealth.Dodelta(-1);
        // The boss is killed mid-attack. After 100 frames it is expected at DiePos, and after 520
        // frames at (44, 12).
        Engine.Frames(100);
        Assert.Equal(new Vector3(14, 3), u.transform.position);
        Engine.Frames(420);
        Assert.Equal(new Vector3(44, 12), u.transform.position);
        Assert.True(u.IsAttack && T(u).MyHealth.God && !Scenes.Player.CanControl && Played("赢了") == 1);
    }

    [Fact]
    public void Walk_turn_dive_hammer_back()
    {
        var u = In(() =>
        {
            var b = Boss(-3, 1);
            T(b).OnStart.AddPersistentListener(b, "Direction_Move", -1f);
            T(b).OnUpdate.AddPersistentListener(b, "UU_Update_移动");
            return b;
        });
        Engine.Frames(25);
        Assert.True(u.Myself.FaceDirection == 1 && u.transform.localScale.x < 0 && T(u).WalkSpeed.x == 10);
        u.UU射箭斜下();
        // The seed is set after UU射箭斜下 but before any frame runs, so it fixes only the random
        // choices made in later frames.
        Random.InitState(2);
        Engine.Frames(3);
        Assert.Equal(1, At("UU子弹撞击").y, 3);
        Assert.Equal(RigidbodyType2D.Dynamic, T(u).MyRigidbody2D.bodyType);
        Engine.Frames(50);
        Assert.True(u.Helicopter.animator.GetCurrentAnimatorStateInfo(0).IsName("HammerBegin") && T(u).WalkSpeed.x == -10 && u.transform.localScale.x > 0);
        u.UU锤子翻转();
        Engine.Frames(25);
        // Each part is 20/√2, so the expected velocity is 20 units a second, pointing down-left at
        // 45°.
        Assert.Equal(new Vector2(-14.142136f, -14.142136f), T(u).MyRigidbody2D.velocity);
    }

    /// <summary>
    /// With u set, the method goes on OnUpdate; otherwise it goes on OnStart.
    /// </summary>
    static void Wire(Component c, string m, bool u = false) => (u ? T(c).OnUpdate : T(c).OnStart).AddPersistentListener(c, m);
    /// <summary>
    /// Judge method names are formed by adding the suffix to "Judge_人在".
    /// </summary>
    static BoolUnityEvent J(Object t, string m) => new() { target = t, methodName = "Judge_人在" + m };
    static bool Anim(UU u, string s) => u.Helicopter.animator.GetCurrentAnimatorStateInfo(0).IsName(s);

    [Fact]
    public void Dialogue_bar_and_facing()
    {
        var (u, k) = In(() =>
        {
            var (b, k) = (Boss(3, 3), Boss(6, 3));
            // The slider is placed on the third word object, which is hidden along with the others
            // just below.
            b.HealthBar = b.Words[2].AddComponent<UnityEngine.UI.Slider>();
            foreach (var w in b.Words) w.SetActive(false);
            b.IsAttack = k.IsAttack = true;
            Wire(b, "UU开始对话");
            Wire(b, "Start_显示血条");
            T(b).MyHealth.OnGetAttack.AddPersistentListener(b, "Onupdata_更新血条");
            Wire(k, "SetIssSpeak");
            Wire(k, "UU开始对话");
            return (b, k);
        });
        var (s, p, w, t) = (u.HealthBar, Scenes.Player, u.Words, u.transform);
        // Right after setup, b's bar must already be shown, and k must already be out of its
        // attack.
        Assert.True(s.gameObject.activeSelf && !k.IsAttack);
        Engine.Frames(24);
        Assert.InRange(s.value, .9f, .999f);
        Engine.Frames(2);
        // The bar fills over about 26 frames: it is still short of 1 at frame 24 and full by frame
        // 26.
        Assert.Equal(1, s.value);
        T(u).MyHealth.Dodelta(-.25f);
        // OnGetAttack updates the bar within Dodelta, with no frame in between.
        Assert.Equal(.75f, s.value);
        Engine.Frames(73);
        // Control is expected to stay with the player through frame 99 and to be lost by frame
        // 101, when the first word object appears.
        Assert.True(p.CanControl);
        Engine.Frames(2);
        Assert.True(!p.CanControl && w[0].activeSelf);
        Engine.Frames(397);
        // At frame 498 the drink state and the second word are expected; by frame 501 control is
        // back and the attack flag is clear.
        Assert.True(Anim(u, "drink") && w[1].activeSelf && !w[0].activeSelf && !p.CanControl);
        Engine.Frames(3);
        Assert.True(p.CanControl && !w[1].activeSelf && !u.IsAttack);
        u.UU面向玩家();
        Assert.True(u.Myself.FaceDirection == -1 && t.localScale.x > 0);
        // Gun was created at the boss's own coordinates (3, 3), so this puts the player level with
        // the boss. A player there is expected to give FaceDirection 1.
        p.transform.position = u.Helicopter.Gun.position;
        u.UU面向玩家();
        Assert.True(u.Myself.FaceDirection == 1 && t.localScale.x < 0);
    }

    [Fact]
    public void Hammer_and_skill_end()
    {
        var u = In(() => Boss(-3, 3));
        var (r, t) = (T(u).MyRigidbody2D, u.transform);
        u.Direction_Move(1);
        u.IsAttack = true;
        u.UU技能释放完毕();
        Engine.Frames(99);
        Assert.True(u.IsAttack && T(u).WalkSpeed == Vector2.zero && Anim(u, "risingup"));
        Engine.Frames(1);
        // The boss stays in its attack for 99 frames and is expected to land at y -74.19 on frame
        // 100.
        Assert.True(t.position.y == -74.19f && !u.IsAttack);
        u.UU锤子翻转音效();
        u.UU锤子翻转();
        Engine.Frames(25);
        Assert.True(t.rotation.eulerAngles.z == 90 && r.bodyType == RigidbodyType2D.Dynamic && Played("风吹") == 1);
        u.UU锤子翻转音效();
        Engine.Frames(14);
        // After the second 音效 call, 撞墙 plays within 14 frames, but 风吹 does not play again until
        // the next frame.
        Assert.True(Played("撞墙") == 1 && Played("风吹") == 1);
        Engine.Frames(1);
        // 306 is -54° after the stub's wrap of negative angles.
        Assert.Equal(306, t.rotation.eulerAngles.z, 0);
        Assert.True(Played("风吹") == 2 && t.position.x > 1);
        Engine.Frames(400);
        // After the 400 frames the boss is expected upright at x 145.88, with its body back to
        // Static.
        Assert.Equal(new Vector3(145.88f, -74.19f), t.position);
        Assert.True(t.rotation.eulerAngles.z == 0 && Anim(u, "HammerRotateEnd") && !u.Is锤子翻转 && u.IsAttack && r.bodyType == RigidbodyType2D.Static);
    }

    [Fact]
    public void Events_and_judges()
    {
        var (a, b) = In(() =>
        {
            var (p, q) = (Heli(-4, 3), Heli(4, 3));
            foreach (var h in new[] { p, q })
            {
                (h.spriter = h.gameObject.AddComponent<SpriteRenderer>()).material.SetFloat("_Offset", 1);
                h.transform.localScale = new Vector3(-1, 1, 1);
                Wire(h, "Ontrigger_草丛出现");
            }
            T(q).ImpactCollider = q.gameObject.AddComponent<BoxCollider2D>();
            // The two helicopters get mirrored judges: p needs 右边 to start and 左边 on update, while
            // q needs the reverse.
            T(p).JudgeOnStart.Add(J(p, "右边"));
            T(q).JudgeOnStart.Add(J(q, "左边"));
            T(p).JudgeOnUpdate.Add(J(p, "左边"));
            T(q).JudgeOnUpdate.Add(J(q, "右边"));
            Wire(p, "OnTrigger_下降");
            Wire(p, "Ontrigger_出现重力", true);
            Wire(p, "锁定旋转", true);
            Wire(q, "无碰撞", true);
            return (p, q);
        });
        var (r, c) = (T(a).MyRigidbody2D, T(b).ImpactCollider);
        // "Fell" means a Dynamic body with rotation frozen, the state both helicopters are
        // expected to reach.
        bool Fell(Rigidbody2D x) => x.bodyType == RigidbodyType2D.Dynamic && x.constraints == RigidbodyConstraints2D.FreezeRotation;
        Engine.Frames(20);
        // After 20 frames, p is expected at y -6 while its body is still Static, both sprite
        // offsets are 0, and the two helicopters face opposite ways.
        Assert.True(a.transform.position.y == -6 && a.spriter.material.GetFloat("_Offset") == 0 && b.spriter.material.GetFloat("_Offset") == 0
            && a.transform.localScale.x > 0 && b.transform.localScale.x < 0 && r.bodyType == RigidbodyType2D.Static && !c.isTrigger);
        // IsUse is only set after the first checks. One frame later, p is expected to fall and q's
        // collider to become a trigger.
        T(a).IsUse = T(b).IsUse = true;
        Engine.Frames(1);
        Assert.True(Fell(r) && c.isTrigger);
        b.外星人射击();
        // 普通子弹 is expected to spawn at q's ShootPos, 1.5 below its centre.
        Assert.Equal(b.ShootPos.position, At("普通子弹"));
        T(b).MyHealth.Dodelta(-1);
        b.外星人下落();
        Assert.True(b.BulletData.FaceDirection == -1 && Fell(T(b).MyRigidbody2D));
        // After death and 外星人下落, q is expected upside down, turned 180° about z.
        Assert.Equal(180, b.transform.rotation.eulerAngles.z, 3);
    }
}
