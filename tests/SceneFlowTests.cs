/*
 * Drives whole scenes through the GameTest harness and checks how one scene hands off to the next.
 * Each test loads a scene, either by name or through a setup delegate, and then advances a fixed
 * number of frames or holds a key for a number of frames. It then asserts on the active scene
 * name, on which objects still exist, and on static GameCenter state. The frame counts are
 * themselves what is tested, so changing one moves an assertion to the other side of a transition.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneFlowTests : GameTest
{
    /// <summary>
    /// Read fresh on every access, so each assertion sees whichever scene is active after the
    /// frames that ran before it.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void Title_screen_fall_into_water_reloads_onto_BeginGame_starts()
    {
        Load("JoinGame");
        var m = Scenes.MiniPlayer;
        m.transform.position = new Vector3(6, 1);
        // After 20 frames y must still be 1 to three places, so the mini player holds its position
        // before any input.
        Engine.Frames(20);
        Assert.Equal(1, m.transform.position.y, 3);
        // Holding Space for 45 frames must take the player into the water: line, sprint and the
        // object itself all end up off.
        Hold(KeyCode.Space, 45);
        Assert.False(m.line.enabled || m.sprint.enabled || m.gameObject.activeSelf);
        // Single() throws unless exactly one SpriteRenderer exists, so the blood clone must be the
        // only one in the scene.
        var blood = Object.FindObjectsOfType<SpriteRenderer>().Single();
        Assert.Equal("Blood(Clone)", blood.name);
        Assert.Equal(m.transform.position, blood.transform.position);
        Engine.Frames(50);
        // Unity overloads == so that a destroyed object compares equal to null; this is how
        // destruction after 50 more frames is checked.
        Assert.True(m == null);
        // The fall reloads the same JoinGame scene; only the second Space hold moves on to Begin.
        Assert.Equal("JoinGame", Scene);
        Hold(KeyCode.Space, 45);
        Assert.Equal("Begin", Scene);
    }

    [Fact]
    public void Flying_prop_turns_drifts_then_loads_Begin()
    {
        feichu1 f = null;
        Load(() => f = Scenes.Make("feichu1", 0, 0).AddComponent<feichu1>());
        // After 49 frames the prop has turned to 60 degrees about z and drifted to x 0.5.
        Engine.Frames(49);
        Assert.Equal(60, f.transform.rotation.eulerAngles.z, 2);
        Assert.Equal(0.5, f.transform.position.x, 3);
        // After 200 more frames the scene built by Load is still active; one more frame switches
        // to Begin, which pins the load to exactly that frame.
        Engine.Frames(200);
        Assert.Equal("Test", Scene);
        Engine.Frames(1);
        Assert.Equal("Begin", Scene);
    }

    [Fact]
    public void R_without_GameCenter_loads_Begin_R_there_kills_and_restarts_once()
    {
        SaveCollect save = null;
        Load(() => { Scenes.JoinGame(); save = Scenes.Make("Save", 0, 0).AddComponent<SaveCollect>(); });
        // R in the JoinGame setup, which has no GameCenter, goes straight to Begin.
        Hold(KeyCode.R, 1);
        Assert.Equal("Begin", Scene);
        var p = Scenes.Player;
        var bgm = Scenes.Center.AllBGM[0];
        bgm.Play();
        // In Begin, R counts one death, stops the BGM that was playing, hides the player and
        // leaves blood.
        Hold(KeyCode.R, 1);
        Assert.Equal(1, GameCenter.DieCount);
        Assert.False(bgm.isPlaying || p.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "Blood(Clone)");
        // The old player is still in place at 147 frames and has been replaced by 149; the
        // SaveCollect made in the first scene must survive the reload.
        Engine.Frames(147);
        Assert.Equal(p, Scenes.Player);
        Engine.Frames(2);
        var q = Scenes.Player;
        Assert.True(p == null && q != null && save != null);
        // After 200 more frames the player is the same one and DieCount is still 1, so the restart
        // happens only once.
        Engine.Frames(200);
        Assert.Equal(q, Scenes.Player);
        Assert.Equal(1, GameCenter.DieCount);
    }

    [Fact]
    public void Bullet_activates_SavePoint_restart_puts_player_there()
    {
        Load(() =>
        {
            Scenes.Begin();
            // Binds NowSavePoint to GameCenter's sound call with the argument 存档, the same way an
            // inspector binding would.
            Scenes.SavePoint.NowSavePoint.AddPersistentListener(Scenes.Center, nameof(GameCenter.通用_播放音效), "存档");
        });
        // The negative damage marks the bullet data, so the test can see that it carries over the
        // restart.
        Scenes.Player.BulletData.Damage = -5;
        Hold(KeyCode.J, 30);
        Assert.Equal(0, GameCenter.SavePointOrder);
        Assert.Equal(Color.green, Scenes.SavePoint.GetComponent<SpriteRenderer>().color);
        // Activating the save point plays no save sound; the sound is expected only after the
        // restart.
        Assert.DoesNotContain("存档", MasterAudio.Played);
        Hold(KeyCode.R, 1);
        Engine.Frames(150);
        var b = Scenes.Player.BulletData;
        // After R and 150 frames the new player stands at SavePoints[0], keeps Damage -5 and has
        // one 飞行时 entry.
        Assert.Equal(Scenes.Center.SavePoints[0].position, Scenes.Player.transform.position);
        Assert.Equal(-5, b.Damage);
        Assert.Single(b.飞行时);
        Assert.True(Scenes.Center.procame.enabled);
        Assert.Contains("存档", MasterAudio.Played);
    }

    [Fact]
    public void Only_a_player_bullet_of_higher_order_saves()
    {
        Load();
        // Creates a gravity-free trigger with the given name and tag at (5, 0.5). It lets one
        // frame run so that any contact is reported, then destroys the object.
        void Shot(string name, string tag)
        {
            var g = Scenes.Make(name, 5, 0.5f);
            g.tag = tag;
            g.AddComponent<Rigidbody2D>().gravityScale = 0;
            g.AddComponent<BoxCollider2D>().isTrigger = true;
            Engine.Frames(1);
            Object.Destroy(g);
        }
        // An Enemy-tagged 怪物子弹 and a Player-tagged Box both leave the order at -1.
        Shot("怪物子弹", "Enemy");
        Shot("Box", "Player");
        Assert.Equal(-1, GameCenter.SavePointOrder);
        GameCenter.SavePointOrder = 1;
        // A 普通子弹 fired while the order is 1 does not change it; a UU果汁 fired from -1 raises it to
        // 0.
        Shot("普通子弹", "Player");
        Assert.Equal(1, GameCenter.SavePointOrder);
        GameCenter.SavePointOrder = -1;
        Shot("UU果汁", "Player");
        Assert.Equal(0, GameCenter.SavePointOrder);
    }
}
