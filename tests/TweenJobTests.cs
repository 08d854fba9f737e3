/*
 * Checks delayed removal, BGM switching, floating text, dialog box sizing and sky colour fades.
 * Fire calls a method by name with one argument the way a persistent inspector listener would, by
 * invoking a one-listener UnityEvent at once. The timing assertions bracket each delay between two
 * frame counts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TweenJobTests : GameTest
{
    /// <summary>Invokes an event wired as the inspector would.</summary>
    internal static void Fire(Object target, string method, object arg = null)
    {
        // A new event is made on every call, so no listener carries over from one call to the
        // next.
        var e = new UnityEvent();
        e.AddPersistentListener(target, method, arg);
        e.Invoke();
    }

    [Fact]
    public void Removal_hides_then_destroys_and_Bgm_plays_alone()
    {
        FX fx = null;
        Traps t = null;
        Load(() =>
        {
            Scenes.Begin();
            fx = Scenes.Make("Fx", 0, 5).AddComponent<FX>();
            fx.transform.parent = Scenes.Make("Bullet", 0, 5).transform;
            t = Scenes.Make("Trap", 2, 5).AddComponent<Traps>();
            t.OnStart.AddPersistentListener(t, nameof(Traps.通用_删除自己延迟), 0.5f);
        });
        var pivot = fx.transform.parent.gameObject;
        fx.通用_Any_删除();
        Engine.Frames(1);
        // fx hides after one frame, while the trap with a 0.5 delay is still active.
        Assert.False(fx.gameObject.activeSelf);
        Assert.True(t.gameObject.activeSelf);
        Engine.Frames(24);
        // The trap is hidden by frame 25.
        Assert.False(t.gameObject.activeSelf);
        Engine.Frames(124);
        // The Bullet parent is still alive at frame 149 and is gone, together with fx, by frame
        // 151.
        Assert.False(pivot == null);
        Engine.Frames(2);
        Assert.True(pivot == null && fx == null);
        Assert.False(t == null);
        Engine.Frames(24);
        // The hidden trap itself is destroyed 24 frames later.
        Assert.True(t == null);

        var c = Scenes.Center;
        var a = c.AllBGM[0];
        var b = c.gameObject.AddComponent<AudioSource>();
        c.AllBGM.Add(b);
        a.Play();
        Fire(c, nameof(GameCenter.PlayBgm), 1);
        // PlayBgm 1 starts the added source and both stops and disables index 0.
        Assert.True(b.isPlaying && !a.isPlaying && !a.enabled);
        // With OpenSound off, PlayBgm 0 does not restart index 0.
        c.OpenSound = false;
        Fire(c, nameof(GameCenter.PlayBgm), 0);
        Assert.False(a.isPlaying);
    }

    [Fact]
    public void Floating_text_rises_fades_and_goes_and_box_fits_word()
    {
        文本 w = null;
        对话框 box = null;
        Load(() =>
        {
            w = Scenes.Make("Text", 1, 3).AddComponent<文本>();
            w.transform.parent = Scenes.Make("Owner", 1, 2).transform;
            w.Text = "+1";
            w.Textmeshpro = w.gameObject.AddComponent<TextMeshPro>();
            box = Scenes.Make("Box", 0, 0).AddComponent<对话框>();
            box.Text = box.gameObject.AddComponent<TextMeshPro>();
            box.Boundery = box.gameObject.AddComponent<SpriteRenderer>();
        });
        Fire(w, nameof(文本.出现));
        Fire(box, nameof(对话框.SetWord), "你好,世界");
        // For 你好,世界 the boundary becomes 1.85 by 1.
        Assert.Equal(new Vector2(1.85f, 1), box.Boundery.size);
        Assert.Equal("你好,世界", box.Text.text);
        // 出现 detaches the text from its owner and shows +1.
        Assert.True(w.transform.parent == null);
        Assert.Equal("+1", w.Textmeshpro.text);
        Engine.Frames(149);
        // After 149 frames the text has risen from y 3 to 4 and faded to alpha 0; it is destroyed
        // on frame 150.
        Assert.Equal(4, w.transform.position.y, 2);
        Assert.Equal(0, w.Textmeshpro.color.a, 2);
        Assert.False(w == null);
        Engine.Frames(1);
        Assert.True(w == null);
    }

    [Fact]
    public void Sky_colour_at_once_or_faded_white_is_default()
    {
        Load();
        var c = Scenes.Center;
        var cam = Camera.main;
        string now = nameof(GameCenter.Set_天空_颜色), fade = nameof(GameCenter.Set_Infinit_天空_颜色);
        // white maps to defaultColor, not to Color.white.
        Fire(c, now, "white");
        Assert.Equal(c.defaultColor, cam.backgroundColor);
        Fire(c, now, "#FF0000");
        Assert.Equal(Color.red, cam.backgroundColor);
        // The fade to red started second overrides the blue one, and after 60 frames the colour is
        // red.
        Fire(c, fade, "blue");
        Fire(c, fade, "red");
        Engine.Frames(60);
        Assert.Equal(Color.red, cam.backgroundColor);
        Fire(c, fade, "white");
        Engine.Frames(25);
        // Halfway through the fade back, at 25 frames, the colour is neither red nor default; at
        // 50 frames it is default.
        Assert.True(cam.backgroundColor != Color.red && cam.backgroundColor != c.defaultColor);
        Engine.Frames(25);
        Assert.Equal(c.defaultColor, cam.backgroundColor);
    }
}
