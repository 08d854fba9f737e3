/*
 * Moves the player by held keys in the Begin scene or small built scenes and checks walking,
 * facing and Stop, the jump count with its release cut, walking off a ledge, dropping through
 * OneGround, and Ground and enemy-shot damage. Each Hold presses a key for n frames and runs one
 * more frame released, so positions and sounds are read after a known number of frames.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void Walk_faces_stops_at_the_wall_and_Stop_freezes()
    {
        Load();
        var p = Scenes.Player;
        Hold(KeyCode.D, 10);
        // 10 frames at 0.12 a frame reach 1.2, facing right at scale 1.
        Assert.Equal(1.2f, p.transform.position.x, 3);
        Assert.Equal(new Vector3(1, 1, 1), p.transform.localScale);
        Input.SetKey(KeyCode.A, true);
        Engine.Frames(70);
        Assert.Equal(-5, p.transform.position.x, 3); // the wall's side is at -5.5
        Assert.Equal(new Vector3(-1, 1, 1), p.transform.localScale);
        Input.SetKey(KeyCode.A, false);
        // While Stop is set, held keys neither move the player nor run the animator; Size 2 shows
        // in the scale once it moves again.
        p.Size = 2;
        p.Stop = true;
        Hold(KeyCode.D, 5);
        Assert.Equal(-5, p.transform.position.x, 3);
        Assert.Equal(0, p.Myanimator.speed);
        p.Stop = false;
        Hold(KeyCode.D, 1);
        Assert.Equal(new Vector3(2, 2, 2), p.transform.localScale);
    }

    [Fact]
    public void Jump_count_cut_ledge_and_OneGround_drop()
    {
        Load(() =>
        {
            Scenes.Begin();
            Scenes.Box("Ledge", 0, 3.4f, 4, 0.2f);
            Scenes.Box("One", -2.5f, 1.4f, 5, 0.2f).tag = "OneGround";
            Scenes.Box("Solid", 2.5f, 1.4f, 5, 0.2f);
            Scenes.Player.transform.position = new Vector3(0, 3.5f);
        });
        var p = Scenes.Player;
        var box = p.GetComponent<PolygonCollider2D>();
        Hold(KeyCode.Space, 10);
        Assert.Equal(0, p.Myrigidbody2d.velocity.y); // releasing cut the rise
        Hold(KeyCode.Space, 5);
        Hold(KeyCode.Space, 5); // MaxJumpCount 2: no third jump
        Assert.Equal(new[] { "jump1", "jump2" }, MasterAudio.Played);
        Engine.Frames(60);
        // Walking off the ledge spends a jump, so the next press plays jump2, and the player lands
        // on the One box, whose top is at 1.5.
        Hold(KeyCode.A, 22); // off the ledge: one jump used
        Hold(KeyCode.Space, 1);
        Assert.Equal("jump2", MasterAudio.Played[2]);
        Engine.Frames(60);
        Assert.Equal(1.5f, p.transform.position.y, 3);
        Hold(KeyCode.D, 30); // on to the solid box beside it: down + jump does not drop
        Input.SetKey(KeyCode.S, true);
        // Down plus jump on the solid box keeps the collider solid; on the OneGround box it turns
        // trigger for the drop and is solid again within 30 frames, at ground level 0.
        Hold(KeyCode.Space, 1);
        Assert.False(box.isTrigger);
        Input.SetKey(KeyCode.S, false);
        Hold(KeyCode.A, 30);
        Input.SetKey(KeyCode.S, true);
        Hold(KeyCode.Space, 1);
        Assert.True(box.isTrigger);
        Engine.Frames(30);
        Assert.False(box.isTrigger);
        Assert.Equal(0, p.transform.position.y, 3);
        Hold(KeyCode.Space, 1); // down + jump on plain ground: neither
        Assert.False(box.isTrigger);
        // Neither down-plus-jump press on solid ground played a jump sound, so three remain.
        Assert.Equal(3, MasterAudio.Played.Count);
    }

    [Fact]
    public void Ground_hurts_on_contact_and_stay_Enmeybulley_hits_and_hides()
    {
        Health h = null;
        GameObject shot = null;
        Load(() =>
        {
            Scenes.Box("Spikes", 0, -0.5f, 4, 1).gameObject.AddComponent<Ground>();
            var b = Scenes.Make("Body", 0, 0);
            b.AddComponent<Rigidbody2D>();
            b.AddComponent<BoxCollider2D>().offset = new Vector2(0, 0.5f);
            h = b.AddComponent<Health>();
            Scenes.Set(h, "maxhealth", 2500f);
            shot = Scenes.Box("Shot", 0, 0.5f, 0.2f, 0.2f, 0).gameObject;
            shot.GetComponent<BoxCollider2D>().isTrigger = true;
            shot.AddComponent<Enmeybulley>().Damage = -100;
        });
        // After the load frame 2500 has dropped by 1100: 100 from the shot, which then hides, and
        // 1000 from first contact with the Ground. One frame of staying takes another 1000.
        Assert.Equal(1400, h.CurrentHealth);
        Assert.False(shot.activeSelf);
        Engine.Frames(1);
        Assert.Equal(400, h.CurrentHealth);
    }
}
