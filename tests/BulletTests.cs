/*
 * Drives the player's shooting with simulated key presses and counted frames. It checks bullet
 * spawning, the cooldown and flight-time clamps, flight patterns, start and end effects, repeats
 * and splits, damage and impact effects. The helpers at the top write into the player's bullet
 * data, so each Fire shoots with whatever data is set at that moment. A style fired by a test must
 * first be registered with Make. The cooldown asserts show each frame taking 0.02 off.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using static BulletFly;
using static CheckBullet;

public class BulletTests : GameTest
{
    static Player P => Scenes.Player;
    /// <summary>
    /// Returns by ref, so assignments through D write straight into the player's BulletData.
    /// </summary>
    static ref 子弹数据 D => ref Scenes.Player.BulletData;
    static bullet Pre => Scenes.BulletPrefab.GetComponent<bullet>();
    /// <summary>
    /// An effect entry's direction defaults to (0,0); F's flight entries default to (10,0).
    /// </summary>
    static CheckBullet_Struct C(CheckBullet c, float x = 0, float y = 0) => new CheckBullet_Struct { checkbullet = c, direction = new Vector2(x, y) };
    static BulletFly_Struct F(BulletFly f, float x = 10, float y = 0) => new BulletFly_Struct { bulletfly = f, direction = new Vector2(x, y) };
    /// <summary>
    /// Counts live instances by the "(Clone)" suffix Instantiate gives, so zero means none were
    /// spawned or all were destroyed.
    /// </summary>
    static int N(string n) => Object.FindObjectsOfType<Transform>().Count(t => t.name == n + "(Clone)");
    static bool On(bullet b) => b.gameObject.activeSelf;
    static List<CheckBullet_Struct> L(params CheckBullet_Struct[] c) => c.ToList();

    /// <summary>
    /// Zeroes the cooldown so the press is never blocked, holds J for one frame, then runs the
    /// given frames; with frames 0 the returned bullet is read right after the firing frame.
    /// </summary>
    static bullet Fire(int frames = 1)
    {
        P.AttackCD = 0;
        Input.SetKey(KeyCode.J, true);
        Engine.Frames(1);
        Input.SetKey(KeyCode.J, false);
        Engine.Frames(frames);
        return P.shootedbullet;
    }

    // A copy of the example's bullet prefab, registered under its style's name (make before loading)
    static bullet Make(string n, bool trigger = true)
    {
        var g = Engine.Prefab(Object.Instantiate(Scenes.BulletPrefab));
        g.name = n;
        Scenes.Prefabs[n] = g;
        g.GetComponent<Collider2D>().isTrigger = trigger;
        var b = g.GetComponent<bullet>();
        // The name must be a BulletStyle member, or Enum.Parse throws.
        b.SelfBulletData.子弹类型 = System.Enum.Parse<BulletStyle>(n);
        return b;
    }

    [Fact]
    public void Holding_J_fires_from_ShootPos_by_facing()
    {
        Load();
        Input.SetKey(KeyCode.A, true);
        Engine.Frames(1);
        Input.SetKey(KeyCode.A, false);
        D.AttackCD = 0.1f;
        Input.SetKey(KeyCode.J, true);
        Engine.Frames(1);
        var b = P.shootedbullet;
        Assert.Equal("普通子弹(Clone)", b.name);
        Assert.Equal("Player", b.tag);
        // After one frame of A the player faces left, so the bullet spawns 0.3 left of ShootPos
        // with a negative x scale.
        Assert.True(b.transform.position == P.ShootPos.position + Vector3.left * 0.3f);
        Assert.True(b.transform.localScale.x < 0);
        Assert.Equal(0.28f, P.AttackCD, 3);
        Engine.Frames(16);
        // J is still held, so 16 frames later a newer bullet has replaced shootedbullet.
        Assert.NotEqual(b, P.shootedbullet);
    }

    [Fact]
    public void Cooldown_clamped_to_0_1_and_100()
    {
        Load();
        D.AttackCD = -5;
        Fire(0);
        // -5 is clamped to 0.1 and one frame has passed, leaving 0.08; likewise 500 becomes 100,
        // then 99.98.
        Assert.Equal(0.08f, P.AttackCD, 3);
        D.AttackCD = 500;
        Fire(0);
        Assert.Equal(99.98f, P.AttackCD, 3);
    }

    [Fact]
    public void Straight_flight_for_the_summed_time_then_removed()
    {
        Load();
        // -0.7 is summed into the flight time: after Fire(14), 15 frames in all, the bullet is at
        // x 3.7 and still active, and two frames later it is gone.
        D.FlyTime = -0.7f;
        var b = Fire(14);
        Assert.Equal(3.7f, b.transform.position.x, 3);
        Assert.True(On(b));
        Engine.Frames(2);
        Assert.False(On(b));
    }

    [Fact]
    public void Sine_rotating_growing_and_homing_flights()
    {
        Load(() => { Scenes.Make("Target", 3, 4, 19).AddComponent<BoxCollider2D>(); Scenes.Begin(); });
        // Each shot replaces the flight list with the given patterns, all with direction (10,0),
        // and fires once.
        bullet Shot(params BulletFly[] f) { D.飞行时 = f.Select(x => F(x)).ToList(); return Fire(); }
        var s = Shot(Sin函数);
        var r = Shot(旋转运动);
        var g = Shot(变大);
        var h = Shot(直线运动, 跟踪);
        Engine.Frames(8);
        Assert.True(s.transform.position.y > 1.5f);
        // The rotating bullet hangs under a pivot named "Bullet" that turns it; the pivot is
        // destroyed within 250 frames.
        var pivot = r.transform.parent;
        Assert.Equal("Bullet", pivot.name);
        Assert.True(pivot.rotation.eulerAngles.z > 90);
        // Growing also pushes the damage below -1.5, so size and damage change together.
        Assert.True(g.transform.localScale.x > 0.6f && g.SelfBulletData.Damage < -1.5f);
        // Homing bends the straight shot up toward the target at (3,4).
        Assert.True(h.transform.position.y > 0.55f);
        Engine.Frames(250);
        Assert.True(pivot == null);
    }

    [Fact]
    public void FlyTime_clamped_to_0_05_and_10_and_out_of_view_removed()
    {
        Load();
        // With -1 the flight time is held at 0.05 s: still on after 3 frames, off after 5.
        D.FlyTime = -1;
        var b = Fire(2);
        Assert.True(On(b));
        Engine.Frames(2);
        Assert.False(On(b));
        // 20 is held at 10 s: still on after 496 frames (9.92 s), off 10 frames later.
        D.FlyTime = 20;
        D.飞行时.Clear();
        b = Fire(495);
        Assert.True(On(b));
        Engine.Frames(10);
        Assert.False(On(b));
        // Flying straight up at speed 10 takes the bullet out of view long before 10 s, and it is
        // removed within 31 frames.
        D.飞行时.Add(F(直线运动, 0, 10));
        b = Fire(30);
        Assert.False(On(b));
    }

    [Fact]
    public void Force_by_facing_gravity_settings_and_explosion()
    {
        Scenes.Asset("炸弹子弹撞击");
        Load();
        D.飞行时.Clear();
        D.FaceDirection = -1;
        // Facing -1 mirrors the force's x and both axes come out scaled by 1.4, so (1,2) gives
        // (-1.4, 2.8); 有重力 sets gravityScale 3.
        D.开始时 = L(C(有重力), C(加力, 1, 2));
        var a = Fire().Myrigidbody;
        Assert.True(a.velocity == new Vector2(-1.4f, 2.8f) && a.gravityScale == 3);
        // With 无重力 after 加力 the velocity ends at zero, so the order of entries matters here.
        D.开始时 = L(C(加力, 1, 2), C(无重力));
        D.结束时 = L(C(爆炸));
        var b = Fire().Myrigidbody;
        Assert.True(b.velocity == Vector2.zero && b.gravityScale == 0);
        D.开始时 = L(C(反重力));
        D.结束时 = L();
        Assert.Equal(-3, Fire().Myrigidbody.gravityScale);
        Engine.Frames(60);
        Assert.Equal(1, N("炸弹子弹撞击"));
    }

    [Fact]
    public void Repeats_splits_and_S_spread_stop_at_their_generation()
    {
        Pre.StartSound.laserSound = "s";
        Load();
        // Every spawned bullet plays the prefab's start sound "s", so this counts bullets.
        int Shots() => MasterAudio.Played.Count(x => x == "s");
        D.飞行时.Clear();
        D.MaxRepeat = 10;
        D.FlyTime = -0.9f;
        Fire(40);
        // One press with MaxRepeat 10 spawns 5 bullets over 41 frames.
        Assert.Equal(5, Shots());
        D.开始时 = L(C(分叉分裂));
        Fire(4);
        // 分叉分裂 raises the total to 36, 31 more; the +0.5 before the int cast rounds each angle to
        // the nearest degree, and 15 bullets sit at 60.
        Assert.Equal(36, Shots());
        Assert.Equal(15, Object.FindObjectsOfType<bullet>().Count(b => (int)(b.transform.rotation.eulerAngles.z + .5f) == 60));
        Engine.Frames(200);
        MasterAudio.Played.Clear();
        D.MaxRepeat = 1;
        D.开始时 = L(C(S弹));
        Fire(4);
        // With MaxRepeat 1, S弹 spawns 11 bullets from one press.
        Assert.Equal(11, Shots());
    }

    static Health Target(string tag)
    {
        // A 1x1 box at (3, 0.5), right of the player, with maxhealth set to 9 through Scenes.Set.
        var h = Scenes.Box("Target", 3, 0.5f, 1, 1, 0).gameObject.AddComponent<Health>();
        h.tag = tag;
        Scenes.Set(h, "maxhealth", 9f);
        return h;
    }

    [Fact]
    public void Hits_deal_the_summed_damage_by_trigger_and_collision()
    {
        Health e = null;
        Make("炸弹子弹", false);
        Scenes.Asset("炸弹子弹撞击");
        Load(() => { Scenes.Begin(); e = Target("Enemy"); });
        D.Damage = -2;
        D.结束时 = L(C(爆炸)); // the end effect runs once a hit
        var b = Fire(10);
        // Damage -2 is summed with the bullet's own, taking 3 from 9, and the bullet is removed on
        // the hit.
        Assert.Equal(6, e.CurrentHealth);
        Assert.False(On(b));
        // Retagged Player, the target is still hit through collision by the non-trigger 炸弹子弹, down
        // to 3, and three impact instances now exist.
        e.tag = "Player";
        D.子弹类型 = BulletStyle.炸弹子弹;
        Fire(10);
        Assert.Equal(3, e.CurrentHealth);
        Assert.Equal(3, N("炸弹子弹撞击"));
    }

    [Fact]
    public void Immune_bodies_and_bodies_without_Health_take_nothing()
    {
        Health e = null;
        Load(() => { Scenes.Begin(); e = Target("Enemy"); });
        // The immune target keeps its 9 health, yet the bullet still vanishes; after the Health
        // component is destroyed, the body still stops the bullet.
        e.免疫子弹 = true;
        var b = Fire(10);
        Assert.Equal(9, e.CurrentHealth);
        Assert.False(On(b));
        Object.Destroy(e);
        b = Fire(10);
        Assert.False(On(b));
    }

    [Fact]
    public void Impact_effects_by_style()
    {
        Health e = null;
        Make("火焰子弹");
        Make("椰子子弹", false);
        Make("UU果汁");
        Scenes.Asset("火焰子弹撞击");
        Scenes.Asset("UU子弹撞击小");
        Load(() => { Scenes.Begin(); e = Target("Enemy"); });
        D.飞行时.Clear();
        D.子弹类型 = BulletStyle.火焰子弹;
        // A force of 10 to the right sends the fire bullet into the target, leaving one 火焰子弹撞击.
        D.开始时 = L(C(加力, 10));
        Fire(10);
        Assert.Equal(1, N("火焰子弹撞击"));
        D.FaceDirection = -1;
        // Facing left, the shot is gone within 31 frames without adding an impact instance.
        var b = Fire(30);
        Assert.False(On(b));
        Assert.Equal(1, N("火焰子弹撞击"));
        D.子弹类型 = BulletStyle.椰子子弹;
        b = Fire(30);
        // Though its prefab collider is solid, the fired 椰子子弹 is a trigger, and its hit spawns
        // 火焰子弹撞击 instances too.
        Assert.True(b.MyCOllider2d.isTrigger);
        Assert.True(N("火焰子弹撞击") > 1);
        D.子弹类型 = BulletStyle.UU果汁;
        Fire(30);
        Assert.Equal(1, N("UU子弹撞击小"));
    }

    [Fact]
    public void Fire_bullet_speed_clamped_after_a_collision_and_turned()
    {
        var b = Make("火焰子弹", false);
        Scenes.Asset("火焰子弹撞击");
        // Wires 子弹函数 into the prefab's events: 限制弹的速度 on each update and 旋转 with 10 during flight.
        var f = b.gameObject.AddComponent<子弹函数>();
        f.myself = b;
        b.OnUpdate.AddPersistentListener(f, nameof(子弹函数.限制弹的速度));
        b.OnBulletFly.AddPersistentListener(f, nameof(子弹函数.旋转), 10f);
        Load(() => { Scenes.Begin(); Scenes.Box("Wall2", 2.5f, 0, 1, 6); });
        D.飞行时.Clear();
        D.子弹类型 = BulletStyle.火焰子弹;
        D.开始时 = L(C(加力, 10, 10));
        b = Fire(2);
        // Force (10,10) comes out as (14,14) by the same 1.4 scale, with the bullet turned to 20
        // degrees after 3 frames.
        Assert.True(b.Myrigidbody.velocity == new Vector2(14, 14));
        Assert.Equal(20, b.transform.rotation.eulerAngles.z, 2);
        Engine.Frames(6);
        // After striking the wall at x 2.5, the velocity is held at (0,5).
        Assert.True(b.Myrigidbody.velocity == new Vector2(0, 5));
    }
}
