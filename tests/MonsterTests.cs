/*
 * Exercises the walking monster from the Begin scene and monsters assembled by hand: walking and
 * turning, contact and stomp damage, the stun toggle, the death arc, the piranha, the caterpillar,
 * and a patrol and judges set up from strings. At loads Begin with the monster's max health and
 * both positions set before the first frame. Mk gives a fresh GameObject a Traps_怪物 linked to a
 * new Traps. Behaviour is attached as persistent listeners on each Traps' events, and the asserts
 * read state after a counted number of frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class MonsterTests : GameTest
{
    static Traps M => Scenes.Monster;
    static Traps_怪物 W => M.GetComponent<Traps_怪物>();
    /// <summary>
    /// The player's health, which the contact tests watch drop from 3.
    /// </summary>
    static Health P => Scenes.Player.myhealth;

    /// <summary>
    /// Set inside the build, so the positions and max health already hold on the first frame.
    /// </summary>
    static void At(float mx, float px = 0, float py = 0, float hp = 1) => Load(() =>
    {
        Scenes.Begin();
        Scenes.Set(M.MyHealth, "maxhealth", hp);
        M.transform.position = new Vector3(mx, 0);
        Scenes.Player.transform.position = new Vector3(px, py);
    });

    /// <summary>
    /// myself links the behaviour to its Traps, whose events the tests add listeners to.
    /// </summary>
    static Traps_怪物 Mk(string n, float x, float y)
    {
        var w = Scenes.Make(n, x, y).AddComponent<Traps_怪物>();
        w.myself = w.gameObject.AddComponent<Traps>();
        return w;
    }

    [Fact]
    public void Chestnut_walks_and_hurts_the_player_walking_into_it()
    {
        At(3);
        (M.TriggerCollider = M.gameObject.AddComponent<BoxCollider2D>()).isTrigger = true;
        Engine.Frames(10);
        // Ten frames of walking left move it from 3 to 2.626.
        Assert.Equal(new Vector3(2.626f, 0), M.transform.position);
        Input.SetKey(KeyCode.D, true);
        Engine.Frames(20);
        // Walking right into it for 20 frames takes one point from the player's 3.
        Assert.Equal(2, P.CurrentHealth);
    }

    [Fact]
    public void Turns_at_walls_and_ledges()
    {
        At(-4);
        // A clone at 28.5 walks right at 1.7; within 60 frames it turns back, mirrored, before
        // passing 29.5, while the original at -4 has turned to walk right.
        var c = Object.Instantiate(M.gameObject, new Vector3(28.5f, 0), Quaternion.identity).GetComponent<Traps>();
        c.WalkSpeed = new Vector2(1.7f, 0);
        Engine.Frames(60);
        Assert.True(M.WalkSpeed.x > 0);
        Assert.True(c.WalkSpeed.x < 0 && c.transform.localScale.x < 0);
        Assert.True(c.transform.position.x < 29.5f);
    }

    [Fact]
    public void Stun_toggles_in_pairs_and_blocks_contact_damage()
    {
        Load(() =>
        {
            Scenes.Begin();
            M.transform.position = new Vector3(1.2f, 0);
            M.gameObject.AddComponent<BoxCollider2D>().offset = new Vector2(0, .5f);
            M.OnImpact = new UnityEvent();
            // Contact damage of -1 comes from this persistent listener to 通用_扣血.
            M.OnImpact.AddPersistentListener(W, nameof(Traps_怪物.通用_扣血), -1f);
        });
        // The first call stuns: DuDuBird and Stop are set and the impact collider is off, so 20
        // frames of the player pressing into it cost nothing.
        W.通用_渡渡鸟();
        Assert.True(W.DuDuBird && M.Stop && !M.ImpactCollider.enabled);
        Input.SetKey(KeyCode.D, true);
        Engine.Frames(20);
        Assert.Equal(3, P.CurrentHealth);
        // The second call undoes each of these, and contact costs 1 within 2 frames.
        W.通用_渡渡鸟();
        Assert.True(!W.DuDuBird && !M.Stop && M.ImpactCollider.enabled);
        Engine.Frames(2);
        Assert.Equal(2, P.CurrentHealth);
    }

    [Fact]
    public void Death_arc_ends_in_OnAnimationOver_and_removal()
    {
        // The player starts just above and left of the monster at size 2, and with max health 1
        // the stomp kills.
        At(3, 2.6f, 1.3f);
        int over = 0;
        M.OnAnimationOver.AddListener(() => over++);
        Scenes.Player.Size = 2;
        Engine.Frames(6);
        var p = M.transform.position;
        Assert.True(W.DuDuBird && M.Stop && !M.ImpactCollider.enabled);
        Assert.Equal(RigidbodyType2D.Static, M.MyRigidbody2D.bodyType);
        // Six frames later the dead monster is flipped 180 degrees, frozen as Static and lifted to
        // y 1.
        Assert.Equal(180, M.transform.rotation.eulerAngles.z, 1);
        Assert.Equal(1, p.y, 2);
        Engine.Frames(50);
        Assert.Equal(1, over);
        // 50 frames later the arc has ended (2,-4) from that point and OnAnimationOver has fired
        // once; the object is hidden the next frame and destroyed within 150 more.
        Assert.True(M.transform.position == p + new Vector3(2, -4));
        Engine.Frames(1);
        Assert.False(M.gameObject.activeSelf);
        Engine.Frames(150);
        Assert.True(M == null);
    }

    [Fact]
    public void Big_player_stomps_and_squashes_the_chestnut_for_1s()
    {
        // With max health 30, the big player's stomp leaves 10, so it deals 20, and the player
        // bounces upward.
        At(3, 2.6f, 1.3f, 30);
        Scenes.Player.Size = 2;
        Engine.Frames(12);
        Assert.Equal(10, M.MyHealth.CurrentHealth);
        Assert.True(Scenes.Player.Myrigidbody2d.velocity.y > 0);
        // Squashed to 0.2 tall and stunned; 60 frames later every one of these changes is undone.
        Assert.Equal(.2f, M.transform.localScale.y, 3);
        Assert.True(W.DuDuBird && M.Stop && M.MyRigidbody2D.bodyType == RigidbodyType2D.Static);
        Input.SetKey(KeyCode.A, true);
        Engine.Frames(60);
        Assert.True(!W.DuDuBird && !M.Stop && M.ImpactCollider.enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, M.MyRigidbody2D.bodyType);
        Assert.Equal(1, M.transform.localScale.y, 3);
    }

    [Fact]
    public void Small_player_on_top_only_bounces()
    {
        // At x 2.8 and default size the player only bounces: neither side's health changes.
        At(3, 2.8f, 1.3f);
        Engine.Frames(6);
        Assert.True(Scenes.Player.Myrigidbody2d.velocity.y > 0);
        Assert.Equal(3, P.CurrentHealth);
        Assert.Equal(1, M.MyHealth.CurrentHealth);
    }

    [Fact]
    public void Piranha_aims_lunges_and_clamps_head_height_after_cooldown()
    {
        Traps_怪物 w = null;
        LineRenderer l = null;
        Transform n = null;
        Load(() =>
        {
            Scenes.Begin();
            // Built by hand: a 5x5 trigger box, a neck at (2,2), a head one unit above parented to
            // it, the arm's points on body and head, and a LineRenderer between them.
            w = Mk("食人花", 2, 2);
            var g = w.gameObject;
            var b = g.AddComponent<BoxCollider2D>();
            b.isTrigger = true;
            b.size = new Vector2(5, 5);
            n = Scenes.Make("Neck", 2, 2).transform;
            w.HeadTansfom = Scenes.Make("Head", 2, 3).transform;
            w.HeadTansfom.parent = n;
            var a = g.AddComponent<怪物_长臂食人花>();
            a.Point1 = g.transform;
            a.Point2 = w.HeadTansfom;
            l = a.line = g.AddComponent<LineRenderer>();
            var t = w.myself;
            // A 1 s movement CD at start, aiming and head levelling on each update, and the neck
            // stretch on trigger.
            t.OnStart.AddPersistentListener(a, nameof(a.设置可以运动的CD), 1f);
            t.OnUpdate.AddPersistentListener(w, nameof(w.食人花_Update_对准玩家));
            t.OnUpdate.AddPersistentListener(a, nameof(a.头的高度相同));
            t.OnTrigger.AddPersistentListener(w, nameof(w.食人花_click_脖子伸长));
        });
        var h = w.HeadTansfom;
        Engine.Frames(10);
        Assert.True(w.myself.IsUse);
        // During the CD the flower is in use and its head sits at the world origin.
        Assert.True(h.position.magnitude < .01f);
        Engine.Frames(39);
        Assert.False(w.myself.IsUse);
        // After 49 frames it is free and the neck has not moved; 50 frames later the neck is at
        // 5.68, the body turned to 135 degrees and the line drawn from body to head.
        Assert.Equal(2, n.position.y);
        Engine.Frames(50);
        Assert.Equal(5.68f, n.position.y, 3);
        Assert.Equal(135, w.transform.rotation.eulerAngles.z, 0);
        Assert.True((l.GetPosition(1) - h.position).magnitude < .01f && l.GetPosition(0) == w.transform.position);
        Scenes.Player.transform.position = new Vector3(0, 20);
        Engine.Frames(1);
        // Moving the player to (0,20) raises the neck to 8.52 on the next frame.
        Assert.Equal(8.52f, n.position.y, 3);
    }

    [Fact]
    public void Caterpillar_above_the_player_becomes_a_butterfly()
    {
        Scenes.Asset("蝴蝶2");
        Scenes.Asset("烟雾");
        Traps_怪物 w = null;
        Load(() =>
        {
            Scenes.Begin();
            // The player stands level with the caterpillar at y 4, and the caterpillar hangs under
            // a 树 object.
            Scenes.Player.transform.position = new Vector3(0, 4);
            w = Mk("虫子", -2, 4);
            w.transform.parent = Scenes.Make("树", 0, 0).transform;
            w.myself.OnUpdate.AddPersistentListener(w, nameof(w.人在虫子下方));
        });
        Assert.True(w.gameObject.activeSelf);
        Engine.Frames(20);
        // Within 20 frames the caterpillar hides, a 蝴蝶2 clone takes its place under 树 at its
        // position, and an 烟雾 clone appears, gone 50 frames later.
        Assert.False(w.gameObject.activeSelf);
        var t = Object.FindObjectsOfType<Transform>();
        var b = t.Single(x => x.name == "蝴蝶2(Clone)");
        Assert.Equal("树", b.parent.name);
        Assert.True(b.position == new Vector3(-2, 4));
        Assert.Contains(t, x => x.name == "烟雾(Clone)");
        Engine.Frames(50);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), x => x.name == "烟雾(Clone)");
    }

    [Fact]
    public void Speed_facing_patrol_and_death_judges()
    {
        Traps_怪物 a = null, b = null, c = null;
        // All number parsing from here uses decimal commas, so the string arguments below are read
        // under that culture.
        CommaDecimals();
        void On(UnityEvent e, Object o, string m, object x = null) => e.AddPersistentListener(o, m, x);
        Load(() =>
        {
            Scenes.Begin();
            M.transform.position = new Vector3(3.6f, 0);
            M.WalkSpeed = Vector2.right;
            // The Begin monster walks right at speed 1 toward the wall W at x 5.
            On(M.OnUpdate = new UnityEvent(), W, "通用_Update_移动");
            On(M.OnUpdate, W, "OnUpdate_折返Scale_不判空");
            Scenes.Box("W", 5, 2, 1, 4);
            Scenes.Box("G", 8.5f, 5, 1, 1, 0).gameObject.AddComponent<Ground>();
            a = Mk("a", 7, 5); b = Mk("b", 0, 9); c = Mk("c", -3, 5);
            var g = a.gameObject;
            g.AddComponent<Rigidbody2D>().gravityScale = 0;
            g.AddComponent<BoxCollider2D>();
            g.transform.localScale = new Vector3(-1, 1, 1);
            var t = a.myself; var u = b.myself;
            // a and b share one Health, so the judges on both read the same state.
            t.MyHealth = u.MyHealth = g.AddComponent<Health>();
            On(t.OnStart, a, "通用_设置移速", "");
            On(t.OnUpdate, a, "通用_Update_移动_带方向");
            On(t.OnUpdate, t, "通用_增加使用次数");
            t.JudgeOnUpdate.Add(new BoolUnityEvent { target = a, methodName = "Judge_死亡_反" });
            On(u.OnUpdate, b, "通用_死亡");
            u.JudgeOnUpdate.Add(new BoolUnityEvent { target = b, methodName = "Judge_死亡_正" });
            c.transform.rotation = Quaternion.Euler(0, 0, 90);
            // c, turned 90 degrees, patrols through OnStart_上下来回, given "1,0,0.1" as one string.
            On(c.myself.OnStart, c, "OnStart_上下来回", "1,0,0.1");
        });
        // The patrol's height signed by its facing: out and flipped, back, out again.
        float C() => System.MathF.Round(c.transform.position.y * c.transform.localScale.x, 2);
        Engine.Frames(5);
        var y = C();
        Assert.False(b.DuDuBird);
        Engine.Frames(5);
        var z = C();
        Engine.Frames(5);
        // Every five frames the signed height alternates between -6 and 5.
        Assert.Equal(new[] { -6f, 5, -6 }, new[] { y, z, C() });
        Engine.Frames(5);
        // After 20 frames, though not after 5, b is in the DuDuBird state; a has counted 15 uses,
        // walks left at 1.7 and stands at x 7.5.
        Assert.True(b.DuDuBird);
        Assert.Equal(15, a.myself.RunNumber);
        Assert.Equal(new Vector2(-1.7f, 0), a.myself.WalkSpeed);
        Assert.Equal(7.5f, a.transform.position.x, 3);
        // The Begin monster has turned at W and mirrored its scale.
        Assert.True(M.WalkSpeed.x < 0 && M.transform.localScale.x < 0);
    }
}
