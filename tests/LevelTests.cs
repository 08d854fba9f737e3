/*
 * Covers the camera following the player, the PlayAnimation behaviour task and the boss defeat
 * screen. Boss builds one GameObject holding a UU, assigns every component its fields point at,
 * and gives Words three empty GameObjects, so the tests can call its methods directly.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    static UU Boss()
    {
        var b = Scenes.Make("UU", 0, 5);
        var u = b.AddComponent<UU>();
        u.Myself = b.AddComponent<Traps_怪物>();
        u.Myself.myself = b.AddComponent<Traps>();
        u.Myself.myself.MyHealth = b.AddComponent<Health>();
        u.Helicopter = b.AddComponent<怪物_直升机>();
        u.Helicopter.myself = u.Myself;
        u.Helicopter.animator = b.AddComponent<Animator>();
        u.DiePos = b.transform;
        u.UU全屏旋转攻击调整角度 = b.AddComponent<UbhNwayShot>();
        u.波浪攻击实体 = b.AddComponent<UbhWavingNwayShot>();
        for (int i = 0; i < 3; i++) u.Words.Add(new GameObject());
        return u;
    }

    [Fact]
    public void Camera_snaps_to_the_player_and_follows()
    {
        Load(() =>
        {
            Scenes.Begin();
            Scenes.Player.transform.position = new Vector3(2, 0);
        });
        var cam = Camera.main.transform;
        // On load the camera snaps to the player at z -10; 10 frames of D move the player 0.12 a
        // frame to 3.2, and the camera keeps pace.
        Assert.Equal(new Vector3(2, 0, -10), cam.position);
        Input.SetKey(KeyCode.D, true);
        Engine.Frames(10);
        Assert.Equal(3.2f, Scenes.Player.transform.position.x, 3);
        Assert.Equal(new Vector3(3.2f, 0, -10), cam.position);
    }

    [Fact]
    public void PlayAnimation_runs_until_IsAttack_clears()
    {
        UU u = null;
        Load(() => u = Boss());
        var task = new PlayAnimation { gameObject = u.gameObject, Animationname = new SharedString { Value = "shoot" } };
        // OnStart sets IsAttack and plays the named state; OnUpdate returns Running until
        // SetAttackFalse clears the flag, then Success.
        task.OnStart();
        Assert.True(u.IsAttack);
        Assert.True(u.Helicopter.animator.GetCurrentAnimatorStateInfo(0).IsName("shoot"));
        Engine.Frames(1);
        Assert.Equal(TaskStatus.Running, task.OnUpdate());
        u.SetAttackFalse(); // as the animation's event does
        Engine.Frames(1);
        Assert.Equal(TaskStatus.Success, task.OnUpdate());
    }

    [Fact]
    public void Boss_defeat_completes_the_level()
    {
        UU u = null;
        Load(() =>
        {
            Scenes.Begin();
            u = Boss();
        });
        GameCenter.DieCount = 3;
        u.UU失败();
        // 380 frames let the defeat sequence finish, and the count shown is taken from
        // GameCenter.DieCount.
        Engine.Frames(380);
        var c = Scenes.Center;
        Assert.True(c.BackGround.gameObject.activeSelf && c.恭喜.gameObject.activeSelf && c.死亡次数.gameObject.activeSelf);
        Assert.Equal("失败次数:3", c.死亡次数.text);
        Assert.Equal("赢了", MasterAudio.Played[^1]);
    }
}
