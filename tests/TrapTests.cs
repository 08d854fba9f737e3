/*
 * Exercises Traps, Traps_砖块, 生成 and NormalAnimation by building small scenes in code. The
 * one-letter helpers create triggers, bricks and two-frame animations. They bind listeners by
 * method name, with a single argument, the way inspector-wired UnityEvents call them. Each test
 * then advances frames or holds keys and checks positions, use counters, spawned clones and played
 * sounds. L always builds Begin first, so each test's setup runs inside that scene.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using static Scenes;

public class TrapTests : GameTest
{
    /// <summary>
    /// Runs the test's setup after Begin inside the same Load delegate, so the extra objects exist
    /// before the first checked frame.
    /// </summary>
    static void L(System.Action a) => Load(() => { Begin(); a(); });
    /// <summary>
    /// Creates a 1-high trigger box of width w centred at (x, y) and returns its GameObject so that
    /// callers can add components to it.
    /// </summary>
    static GameObject Z(float x, float y, float w) { var b = Box("Z", x, y, w, 1, 0); b.isTrigger = true; return b.gameObject; }
    /// <summary>
    /// With a positive width the Traps sits on a trigger zone from Z; with the default 0 it goes on
    /// a plain object made by Make.
    /// </summary>
    static Traps T(float x, float y, float w = 0) => (w > 0 ? Z(x, y, w) : Make("T", x, y)).AddComponent<Traps>();
    /// <summary>
    /// Adds a brick component and links it back to the given Traps through myself.
    /// </summary>
    static Traps_砖块 K(Traps t) { var k = t.gameObject.AddComponent<Traps_砖块>(); k.myself = t; return k; }
    /// <summary>
    /// Places a solid 1x1 brick at (0, 3.5) and binds brick method m to 从下方碰撞, so that a jump from
    /// the start position can reach it.
    /// </summary>
    static Traps_砖块 B(string m, object a = null)
    {
        var k = K(Box("B", 0, 3.5f, 1, 1).gameObject.AddComponent<Traps>());
        On(k.myself.从下方碰撞, k, m, a);
        return k;
    }
    static NormalAnimation A(float x)
    {
        var a = Make("A", x, 1.5f).AddComponent<NormalAnimation>();
        a.gameObject.AddComponent<SpriteRenderer>();
        a.Animation.AddRange(new[] { new Sprite(), new Sprite() });
        a.speed = 2;
        return a;
    }
    static int I(NormalAnimation a) => a.Animation.IndexOf(a.GetComponent<SpriteRenderer>().sprite);
    static void On(UnityEngine.Events.UnityEvent e, Object t, string m, object a = null) => e.AddPersistentListener(t, m, a);
    static BoolUnityEvent J(Object t, string m, params object[] a) => new BoolUnityEvent { target = t, methodName = m, arguments = a };
    /// <summary>
    /// Matches on a name prefix, so clones such as Blood(Clone) are counted too.
    /// </summary>
    static Transform[] C(string n) => Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(n)).ToArray();
    static void F(int n) => Engine.Frames(n);
    static Vector3 P(Component c) => c.transform.position;
    /// <summary>
    /// Rounds to two places so that float positions can be compared as whole arrays.
    /// </summary>
    static float[] R(params float[] v) => v.Select(x => System.MathF.Round(x, 2)).ToArray();

    [Fact]
    public void Trigger_hurts_player_or_anything_alive()
    {
        L(() =>
        {
            // The 12-wide zone centred at x 5 covers the start area, and the damage has already
            // landed by the time Load returns.
            var t = T(5, 0.5f, 12);
            On(t.OnTrigger, t, "通用_扣血", 0f);
            On(t.OnTrigger, t, "通用_扣血_所有", -1f);
        });
        Assert.Equal(-7, Scenes.Player.myhealth.CurrentHealth);
        Assert.Equal(0, Monster.MyHealth.CurrentHealth);
    }

    [Fact]
    public void Update_gate_judges_counter_removal()
    {
        Traps[] a = null, d = null;
        L(() =>
        {
            // a[0] sits 31 up and a[1] 40 away; a[1] ignores distance, a[2] is stopped, and a[3]
            // has two judges.
            a = new[] { T(0, 31), T(40, 0), T(1, 0), T(-1, 0) };
            foreach (var t in a) On(t.OnUpdate, t, "通用_增加使用次数");
            a[1].IgnoreDistance = a[2].Stop = true;
            a[3].JudgeOnUpdate.Add(J(a[3], "Judge_使用次数_反", 3));
            a[3].JudgeOnUpdate.Add(J(a[3], "Judge_获取随机", 1));
            d = new[] { T(17, 0), T(-17, 0), T(15, 0) };
            // d[1] is given -16 as its distance argument and the other two are given 0.
            for (int i = 0; i < 3; i++) On(d[i].OnUpdate, d[i], "通用_删除_距离", i == 1 ? -16f : 0f);
        });
        F(4);
        // Reseeding with 7 before frame 5 and then drawing the same first value shows that the
        // frame left Unity's random state where the seed put it.
        Random.InitState(7); int r = Random.Range(0, 1000);
        Random.InitState(7);
        F(1);
        Assert.Equal(r, Random.Range(0, 1000));
        // The far object counts 0, the one that ignores distance counts 6, the stopped one counts
        // 0, and a[3] stops at the 3 given to its judge.
        Assert.Equal(new[] { 0, 6, 0, 3 }, a.Select(t => t.RunNumber));
        // Of the three, only d[2] at x 15 is still active.
        Assert.Equal(new[] { false, false, true }, d.Select(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void Bounce_once_at_a_time_move_carry()
    {
        Traps a = null, b = null, c = null;
        CommaDecimals();
        L(() =>
        {
            // a (1 wide) and c (2 wide) overlap the player's start; b starts at y 9.
            a = T(0, 0.5f, 1); b = T(0, 9); c = T(0, 0.5f, 2);
            On(a.OnTiggerStay, a, "Animation_上顶", "0.5,0.1");
            On(b.OnStart, b, "Animation_移动", "2,0,0.1");
            On(a.OnAnimationOver, a, "通用_增加使用次数");
            On(b.OnAnimationOver, b, "通用_自动生成物体", "Blood");
            On(c.OnUpdate, c, "OnUpdate_移动", "1,0");
        });
        F(14);
        // Within 14 frames a has counted 2 finished bounces, so each bounce ends before the next
        // one starts.
        Assert.Equal(2, a.RunNumber);
        // b has moved 2 to x 2 and spawned Blood there when it finished; c has moved to 0.3 and
        // carried the player to 0.28.
        Assert.Equal(new[] { 2, 2, 0.3f, 0.28f }, R(P(C("Blood").Single()).x, P(b).x, P(c).x, P(Scenes.Player).x));
    }

    [Fact]
    public void Question_brick_hit_from_below_gives_item()
    {
        Load();
        // With the scene brick raised to 3.5, a 20-frame jump hits it from below; the item appears
        // at the brick and the brick goes inactive.
        Brick.transform.position = new Vector3(0, 3.5f);
        Hold(KeyCode.Space, 20);
        Assert.Equal(P(Brick), P(C("道具_子弹伤害").Single()));
        Assert.False(Brick.gameObject.activeSelf);
    }

    [Fact]
    public void Small_player_bumps_big_one_breaks()
    {
        Traps_砖块 k = null;
        L(() => k = B("OnTrigger_砖块破碎"));
        // At default size the hit only plays 马里奥顶问号; at Size 1.5 the same jump breaks the brick,
        // leaving one Fx_砖块坏.
        Hold(KeyCode.Space, 40);
        Assert.Contains("马里奥顶问号", MasterAudio.Played);
        Scenes.Player.Size = 1.5f;
        Hold(KeyCode.Space, 40);
        Assert.Single(C("Fx_砖块坏"));
        Assert.False(k.gameObject.activeSelf);
    }

    [Fact]
    public void Question_range_replacement_and_transmit()
    {
        // Asset registers prefabs before Load runs: Rep, whose OnStart spawns when its animation
        // ends, plus the tool prefabs for indices 2 to 28.
        var r = Asset("Rep").AddComponent<Traps>();
        for (int i = 2; i < 29; i++) Asset(r.GetToolName(i));
        On(r.OnStart, r, "通用_OnAnimationOver_自动生成物体");
        // Argument 3:4,Rep together with transmit Blood,随机 gives exactly one Rep, one break
        // effect, one Blood and one 道具_ item.
        L(() => B("OnTrigger_砖块问号", "3:4,Rep").myself.transmit = "Blood,随机");
        Hold(KeyCode.Space, 20);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "Rep", "Fx_砖块坏", "Blood", "道具_" }.Select(n => C(n).Length));
    }

    [Fact]
    public void Moves_judges_and_Trigger_stop()
    {
        Traps m = null, n = null, u = null, o = null, s = null;
        L(() =>
        {
            // The two 3-wide zones are identical except that one judges 人在砖块上方 and the other 下方,
            // each with -1.
            foreach (var (t, j) in new[] { (m = T(0, 0.5f, 3), "上方"), (n = T(0, 0.5f, 3), "下方") })
            {
                var k = K(t);
                On(t.OnTiggerStay, k, "Ontrigger_移动", "1,0,0.1");
                t.JudgeOnTiggerStay.Add(J(k, "Judge_人在砖块" + j, -1f));
            }
            u = T(0, 9); On(u.OnStart, K(u), "OnStart_上下来回", "0,1,0.1");
            o = T(3, 9); On(o.OnUpdate, K(o), "OnUpdate_上下来回", "1,0.1");
            // s moves up and down, but a Trigger-tagged kinematic box at y 11.5 sits above it and
            // Judge_碰到Trigger listens on OnTrigger.
            s = T(6, 9, 1); var q = K(s);
            On(s.OnUpdate, q, "OnUpdate_上下来回", "5,3");
            On(s.OnTrigger, q, "Judge_碰到Trigger");
            var g = Z(6, 11.5f, 1); g.tag = "Trigger";
            g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        });
        F(5);
        // u is at 10 after 5 frames and back at 9 after 10; o reads 9.12 and then 9.02.
        Assert.Equal(new[] { 10, 9.12f }, R(P(u).y, P(o).y));
        F(5);
        Assert.Equal(new[] { 9, 9.02f }, R(P(u).y, P(o).y));
        F(25);
        // Only m moves, to x 1; n stays at 0.
        Assert.Equal(new[] { 1f, 0 }, new[] { P(m).x, P(n).x });
        // The Trigger box stops s within 0.05 of y 10.5.
        Assert.Equal(10.5f, P(s).y, 0.05f);
    }

    [Fact]
    public void Zone_spawns_at_point_tells_and_goes()
    {
        生成 z = null;
        L(() =>
        {
            z = Z(0, 0.5f, 1).AddComponent<生成>();
            z.AllSpawnObj.Add(new PointAndTrigger { ObjctName = "Blood", point = Brick.transform });
            On(z.检测到, Center, "通用_播放音效", "a");
        });
        // After one frame the Blood is at the brick, sound a has played once, and the zone has
        // deactivated itself.
        F(1);
        Assert.Equal(P(Brick), P(C("Blood").Single()));
        Assert.Equal("a", MasterAudio.Played.Single());
        Assert.False(z.gameObject.activeSelf);
    }

    [Fact]
    public void Tag_endless_leaving_air_wall()
    {
        生成 z = null;
        L(() =>
        {
            z = Z(5, 0.5f, 12).AddComponent<生成>();
            z.JudgeTag = "Player"; z.IsInfinit = true;
            z.AllSpawnObj.Add(new PointAndTrigger { ObjctName = "Blood", point = z.transform });
            On(z.离开, Center, "通用_播放音效", "b");
            On(z.离开, z, "Set_AirWall", 1f);
        });
        // Moving the zone away for one frame and then back makes the player leave it and re-enter.
        z.transform.position += Vector3.up * 20;
        F(1);
        z.transform.position -= Vector3.up * 20;
        F(20);
        // The air wall is at x -8 after 20 frames and at x 6 after 5 more.
        Assert.Equal(-8, P(Center.AirWall).x);
        F(5);
        Assert.Equal(6, P(Center.AirWall).x);
        // The endless zone spawns once on each entry, so two Blood; b plays once, for the single
        // leave.
        Assert.Equal(2, C("Blood").Length);
        Assert.Equal("b", MasterAudio.Played.Single());
    }

    [Fact]
    public void Sprites_play_spawn_and_go()
    {
        NormalAnimation a = null;
        L(() =>
        {
            a = A(0);
            a.OverSpawn = Prefabs["Blood"]; a.Aimpostion = Brick.transform;
            a.DestroyTime = 0.1f;
        });
        // Index 0 is shown for 3 frames and index 1 by frame 4.
        F(3);
        Assert.Equal(0, I(a));
        F(1);
        Assert.Equal(1, I(a));
        F(5);
        // The Blood from OverSpawn lands at Aimpostion, the brick.
        Assert.Equal(new Vector3(3, 3.5f, -0.01f), P(C("Blood").Single()));
        F(5);
        // With DestroyTime 0.1 the animation object is gone within 14 frames.
        Assert.True(a == null);
    }

    [Fact]
    public void Backrun_loop_parent_area_attack()
    {
        NormalAnimation b = null, l = null;
        GameObject p = null;
        L(() =>
        {
            b = A(5);
            b.backrun = true;
            b.OnDestroy.R = 5; b.OnDestroy.Damage = -1;
            On(b.OnDestroy.OnDestroy, b, "AttackArea");
            Scenes.Player.myhealth.免疫子弹 = true;
            (l = A(0)).Loop = true;
            A(0).transform.parent = (p = Make("P", 0, 9)).transform;
        });
        // backrun starts on the last sprite, index 1.
        Assert.Equal(1, I(b));
        F(10);
        // AttackArea with R 5 and Damage -1 leaves the player at 3 and the monster at 0, and marks
        // the brick used.
        Assert.Equal(new[] { 3f, 0 }, new[] { Scenes.Player.myhealth, Monster.MyHealth }.Select(x => x.CurrentHealth));
        Assert.True(Brick.IsUse);
        // b and the parent p are destroyed; the looping l remains and is back at index 0.
        Assert.True(b == null && p == null && l);
        Assert.Equal(0, I(l));
    }

    [Fact]
    public void Only_a_hit_from_below_and_other_judges()
    {
        Traps u = null, s = null, d = null;
        Traps H(float x, float y)
        {
            // Creates a solid 1x1 box whose Traps counts on 从下方碰撞 and uses its own collider as
            // TriggerCollider.
            var t = Box("H", x, y, 1, 1).gameObject.AddComponent<Traps>();
            On(t.从下方碰撞, t, "通用_增加使用次数");
            t.TriggerCollider = t.GetComponent<Collider2D>();
            return t;
        }
        L(() =>
        {
            u = H(0, 3.5f); s = H(1.2f, .5f); d = H(-3, .5f);
            // A 子弹 box with a Rigidbody2D sits above d at x -3.
            Box("子弹", -3, 3, 1, 1).gameObject.AddComponent<Rigidbody2D>();
            u.JudgeOnImpact.Add(J(u, "Judge_使用次数_正", 1));
            On(u.OnImpact, u, "通用_IsUsetoTrue");
            s.JudgeOnImpact.Add(J(s, "Judge_是否是地面"));
            d.JudgeOnImpact.AddRange(new[] { J(d, "Judge_是否是地面"), J(d, "Judge_是否是子弹") });
            foreach (var t in new[] { s, d }) On(t.OnImpact, t, "通用_OnAnimationOver_删除触发器");
            d.MyRigidbody2D = d.gameObject.AddComponent<Rigidbody2D>();
            d.MyRigidbody2D.bodyType = RigidbodyType2D.Static;
            On(d.OnImpact, d, "通用_重力出现");
        });
        // The player walks right for 10 frames and then jumps.
        Hold(KeyCode.D, 10);
        Hold(KeyCode.Space, 20);
        // Only u counts; its positive count judge with 1 lets the first hit through.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { u, s, d }.Select(t => t.RunNumber));
        // s keeps its trigger collider, while d loses it and switches from Static to Dynamic.
        Assert.True(u.IsUse && s.TriggerCollider.enabled && !d.TriggerCollider.enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, d.MyRigidbody2D.bodyType);
    }

    [Fact]
    public void Appears_when_the_player_enters()
    {
        SpriteRenderer r = null;
        L(() =>
        {
            var t = T(0, .5f, 1);
            var k = K(t);
            (r = k.spriter = t.gameObject.AddComponent<SpriteRenderer>()).color = Color.black;
            On(t.OnTrigger, k, "Istrigger_出现");
        });
        // Entering the zone turns the black sprite white.
        Assert.Equal(Color.white, r.color);
    }
}
