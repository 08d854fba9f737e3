// The host's part that Unity's scenes and inspector play: builds the scenes "JoinGame" and "Begin"
// in code and wires what the inspector would. The tests build on the same scenes.
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Begin makes the player-bullet and player layers ignore each other. FloorLayer is Box's
    /// default layer.
    /// </summary>
    public const int FloorLayer = 6, EnemyLayer = 7, PlayerBulletLayer = 9, PlayerLayer = 14;
    public static GameObject BulletPrefab, BloodPrefab;
    public static Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
    public static Player Player;
    public static GameCenter Center;
    public static miniPlayer MiniPlayer;
    public static Traps Brick, Monster;
    public static SavePoint SavePoint;

    /// <summary>Makes the prefabs and registers both scenes; call it after Engine.Reset.</summary>
    public static void Register()
    {
        // Cleared so a second Register after Engine.Reset starts empty. Begin copies every entry
        // here into AllPrefab.
        Prefabs.Clear();
        BloodPrefab = Asset("Blood");
        BloodPrefab.AddComponent<SpriteRenderer>();
        // The prefab is named after the enum value, which BulletStyle's rule makes its AllPrefab
        // key.
        BulletPrefab = Asset(BulletStyle.普通子弹.ToString());
        var bullet = BulletPrefab.AddComponent<bullet>();
        bullet.Isrenderer = BulletPrefab.AddComponent<SpriteRenderer>();
        bullet.Myrigidbody = BulletPrefab.AddComponent<Rigidbody2D>();
        bullet.Myrigidbody.gravityScale = 0;
        var box = BulletPrefab.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.3f, 0.3f);
        box.isTrigger = true;
        bullet.MyCOllider2d = box;
        bullet.SelfBulletData.FlyTime = 1;
        bullet.SelfBulletData.Damage = -1;
        bullet.SelfBulletData.AttackCD = 0.2f;
        bullet.SelfBulletData.Offset = new Vector3(0.3f, 0);
        BulletPrefab.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        // BaseSize is read after the scale is set, so it records 0.3 rather than 1.
        bullet.BaseSize = BulletPrefab.transform.localScale;
        // Traps_砖块 looks these two names up in AllPrefab: the item Brick's question event spawns,
        // and the effect 砖块破碎 instantiates.
        Asset("道具_子弹伤害").AddComponent<SpriteRenderer>();
        Asset("Fx_砖块坏").AddComponent<SpriteRenderer>();
        // Scenes are registered after the prefabs exist, because Begin copies Prefabs into
        // AllPrefab.
        Engine.AddScene("JoinGame", JoinGame);
        Engine.AddScene("Begin", Begin);
    }

    /// <summary>An asset registered under its name, as GameCenter.AllPrefab holds it.</summary>
    public static GameObject Asset(string name)
    {
        var go = Engine.Prefab(new GameObject(name));
        Prefabs[name] = go;
        return go;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    public static GameObject Make(string name, float x, float y, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = new Vector3(x, y);
        return go;
    }

    public static BoxCollider2D Box(string name, float x, float y, float w, float h, int layer = FloorLayer)
    {
        var box = Make(name, x, y, layer).AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    public static Camera MainCamera()
    {
        var go = Make("Main Camera", 0, 0);
        // The camera sits at z -10, apart from the objects Make places at z 0.
        go.transform.position = new Vector3(0, 0, -10);
        // This tag is what Camera.main finds, and the sky-colour setters rely on it.
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    public static void JoinGame()
    {
        MainCamera();
        Box("BeginGame", 0, -3, 3, 1);
        Box("Water", 6, -3, 3, 1);
        var go = Make("miniPlayer", 0, 1);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        MiniPlayer = go.AddComponent<miniPlayer>();
        MiniPlayer.line = go.AddComponent<LineRenderer>();
        MiniPlayer.sprint = go.AddComponent<SpringJoint2D>();
        MiniPlayer.Blood = BloodPrefab;
    }

    public static void Begin()
    {
        // Player bullets pass through the player and through each other.
        Physics2D.IgnoreLayerCollision(PlayerBulletLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(PlayerBulletLayer, PlayerBulletLayer);
        var camera = MainCamera();
        var procame = camera.gameObject.AddComponent<ProCamera2D>();
        // The camera starts disabled. GameCenter.Awake enables it only when SavePointOrder is -1.
        procame.enabled = false;
        Box("Floor", 0, -0.5f, 60, 1);
        Box("Wall", -6, 2, 1, 4);
        // DeadZone lies on layer 0 rather than FloorLayer, far below the floor.
        var dead = Box("DeadZone", 0, -10, 200, 1, 0);
        dead.gameObject.AddComponent<Ground>();

        var p = Make("Player", 0, 0, PlayerLayer);
        p.tag = "Player";
        Player = p.AddComponent<Player>();
        Player.Myrigidbody2d = p.AddComponent<Rigidbody2D>();
        Player.Myrigidbody2d.gravityScale = 3;
        p.AddComponent<PolygonCollider2D>().offset = new Vector2(0, 0.5f);
        Player.Myanimator = p.AddComponent<Animator>();
        Player.MyTransform = p.transform;
        Player.ShootPos = Make("ShootPos", 0.6f, 0.5f).transform;
        // The player stands at the origin, so parenting leaves ShootPos at a local offset of 0.6,
        // 0.5.
        Player.ShootPos.parent = p.transform;
        Player.HeadPos = Make("HeadPos", 0, 1).transform;
        Player.HeadPos.parent = p.transform;
        Player.LeftPosOffset = -0.5f;
        Player.RightPosOffset = 0.5f;
        Player.MaxJumpCount = 2;
        Player.JumpStrenth = new Vector2(0, 600);
        // MyBodySize is not public, so it is set by reflection. The two entries differ only in the
        // sign of x.
        Set(Player, "MyBodySize", new List<Vector3> { new Vector3(-1, 1, 1), new Vector3(1, 1, 1) });
        Player.BulletData.子弹类型 = BulletStyle.普通子弹;
        Player.BulletData.FaceDirection = 1;
        Player.BulletData.IgnoreLayer = PlayerBulletLayer;
        Player.BulletData.飞行时.Add(new BulletFly_Struct { bulletfly = BulletFly.直线运动, direction = new Vector2(10, 0) });
        Player.myhealth = p.AddComponent<Health>();
        Set(Player.myhealth, "maxhealth", 3f);
        // A persistent listener is bound by method name, so renaming PlayerOnDie breaks this
        // wiring.
        Player.myhealth.OnDie.AddPersistentListener(Player, nameof(global::Player.PlayerOnDie));

        var center = Make("GameCenter", 0, 0);
        Center = center.AddComponent<GameCenter>();
        Center.GetPlayer = Player;
        Center.procame = procame;
        // After the copy, lookups such as AllPrefab["Fx_砖块坏"] find the assets Register made.
        foreach (var pair in Prefabs) Center.AllPrefab[pair.Key] = pair.Value;
        Center.SavePoints.Add(Make("Spawn0", 5, 0).transform);
        Center.AirWall = Box("AirWall", -8, 2, 1, 4).transform;
        Center.defaultColor = new Color(0.4f, 0.7f, 1);
        // These win-screen parts start inactive. GameCenter.过关 switches them on.
        Center.BackGround = Hidden<Image>("BackGround");
        Center.恭喜 = Hidden<TMP_Text>("恭喜");
        Center.死亡次数 = Hidden<TMP_Text>("死亡次数");
        Center.AllBGM.Add(center.AddComponent<AudioSource>());
        Center.SaveData = Make("SaveCollect", 0, 0).AddComponent<SaveCollect>();

        Brick = Make("Brick?", 3, 3.5f).AddComponent<Traps>();
        Brick.gameObject.AddComponent<BoxCollider2D>();
        var question = Brick.gameObject.AddComponent<Traps_砖块>();
        question.myself = Brick;
        // First field is the item to spawn. The empty second field spawns no replacement, and the
        // trailing comma keeps that index present.
        Brick.从下方碰撞.AddPersistentListener(question, nameof(Traps_砖块.OnTrigger_砖块问号), "道具_子弹伤害,");

        var m = Make("板栗", 10, 0, EnemyLayer);
        m.tag = "Enemy";
        Monster = m.AddComponent<Traps>();
        Monster.MyRigidbody2D = m.AddComponent<Rigidbody2D>();
        Monster.ImpactCollider = m.AddComponent<BoxCollider2D>();
        Monster.ImpactCollider.offset = new Vector2(0, 0.5f);
        Monster.MyHealth = m.AddComponent<Health>();
        Monster.WalkSpeed = new Vector2(-1.7f, 0);
        Monster.LeftPosOffset = -0.5f;
        Monster.RightPosOffset = 0.5f;
        var walker = m.AddComponent<Traps_怪物>();
        walker.myself = Monster;
        var chestnut = m.AddComponent<怪物_板栗>();
        chestnut.myself = walker;
        // OnStart records defaultSize, which the turn rule in OnUpdate needs before it first
        // rebuilds the scale.
        Monster.OnStart.AddPersistentListener(walker, nameof(Traps_怪物.OnUpdate_start_折返获取Scale));
        Monster.OnUpdate.AddPersistentListener(walker, nameof(Traps_怪物.通用_Update_移动));
        // Listeners run in the order added, so each update moves first and then decides on
        // turning.
        Monster.OnUpdate.AddPersistentListener(walker, nameof(Traps_怪物.OnUpdate_折返Scale));
        // -1 is the contact damage. A 0 here would be replaced by -10.
        Monster.OnImpact.AddPersistentListener(walker, nameof(Traps_怪物.板栗_Trigger_攻击), -1f);
        Monster.OnImpact.AddPersistentListener(chestnut, nameof(怪物_板栗.板栗_ImPact_被踩头), "");
        Monster.MyHealth.OnDie.AddPersistentListener(walker, nameof(Traps_怪物.通用_死亡));

        var save = Make("SavePoint", 5, 0.5f);
        save.AddComponent<SpriteRenderer>();
        save.AddComponent<BoxCollider2D>().isTrigger = true;
        SavePoint = save.AddComponent<SavePoint>();
    }

    /// <summary>
    /// The object is made inactive before the component is added.
    /// </summary>
    static T Hidden<T>(string name) where T : Component
    {
        var go = Make(name, 0, 0);
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
