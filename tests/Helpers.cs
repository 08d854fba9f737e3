using System;
using System.Globalization;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine, with the example's prefabs and scenes registered.</summary>
public abstract class GameTest
{
    static readonly System.IO.TextWriter StdErr = Console.Error;

    protected GameTest()
    {
        Console.SetError(StdErr);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        DOTween.KillAll();
        MasterAudio.Played.Clear();
        GameCenter.instance = null;
        GameCenter.SavePointOrder = -1;
        GameCenter.DieCount = 0;
        GameCenter.PlayerBulletData = default;
        UnityEngine.Random.InitState(1);
        Scenes.Register();
    }

    /// <summary>Loads a registered scene (the example's "Begin" by default) and runs one frame.</summary>
    protected static void Load(string name = "Begin")
    {
        SceneManager.LoadScene(name);
        Engine.Frames(1);
    }

    /// <summary>Reads and writes numbers with a decimal comma from here on.</summary>
    protected static void CommaDecimals() => CultureInfo.CurrentCulture = new CultureInfo("de-DE");

    /// <summary>Holds a key for n frames, then releases it for one.</summary>
    protected static void Hold(KeyCode key, int n)
    {
        Input.SetKey(key, true);
        Engine.Frames(n);
        Input.SetKey(key, false);
        Engine.Frames(1);
    }

    /// <summary>Registers a scene built by build, loads it and runs one frame.</summary>
    protected static void Load(Action build)
    {
        Engine.AddScene("Test", build);
        Load("Test");
    }
}
