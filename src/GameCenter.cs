/*
 * Serves as the scene's hub. Awake publishes this object through the static instance, caps the
 * frame rate and, while SavePointOrder is -1, snaps the ProCamera2D camera to the player and
 * follows it. Other code reaches music, sounds, sky color, delayed removal and restart through
 * that instance. SavePointOrder, DieCount and PlayerBulletData are static, so they keep their
 * values across the scene reload that Restart triggers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RotaryHeart.Lib.SerializableDictionaryPro;
using Siccity.SerializableCallback;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
[System.Serializable]
public class BoolUnityEvent : SerializableCallback<bool> { }
[System.Serializable]
public class PrefabeDictionary : SerializableDictionary<string, GameObject>
{
    public PrefabeDictionary() : base(isDoubleClickWindow: true, isEnableToChangeListWhenPlaying: true, isEnableGroupDictionaryEditor: true, isEnableChangeHorizontalShortcutsBar: false)
    {
    }
}
[System.Serializable]
public class GameCenter : MonoBehaviour
{
    public Image BackGround;
    public TMP_Text 恭喜;
    public TMP_Text 死亡次数;
    public bool OpenSound = true;
    public List<AudioSource> AllBGM;
    [Header("所有对象")]
    public PrefabeDictionary AllPrefab;
    [Header("所有方块")]
    public static GameCenter instance;
    public Player GetPlayer;
    public static int SavePointOrder = -1;
    public List<Transform> SavePoints;
    public static 子弹数据 PlayerBulletData;
    public static int DieCount = 0;
    public Transform AirWall;
    public Color defaultColor;
    /// <summary>
    /// 摄像机
    /// </summary>
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D procame;
    /// <summary>
    /// 存档
    /// </summary>
    public SaveCollect SaveData;
    public void 过关()
    {
        BackGround.gameObject.SetActive(true);
        恭喜.gameObject.SetActive(true);
        死亡次数.gameObject.SetActive(true);
        // The counter text is filled from the static DieCount, so it keeps counting across
        // reloads.
        死亡次数.text = string.Format("失败次数:{0}", DieCount);
        DarkTonic.MasterAudio.MasterAudio.PlaySound("赢了");
    }
    public void CloseAllBgm()
    {
        foreach (var item in AllBGM)
        {
            item.enabled = false;
            item.Stop();
        }
    }
    public void PlayBgm(int i)
    {
        // With OpenSound off nothing changes and tracks already playing keep playing; otherwise
        // every track is stopped and disabled first so only AllBGM[i] is heard.
        if (OpenSound)
        {
            CloseAllBgm();
            AllBGM[i].enabled = true;
            AllBGM[i].Play();
        }
    }
    private void Awake()
    {
        Application.targetFrameRate = 60;
        // Set before the branch below, which reads the player and camera through instance.
        instance = this;
        if (SavePointOrder == -1)
        {
            procame.MoveCameraInstantlyToPosition(instance.GetPlayer.transform.position);
            instance.procame.AddCameraTarget(instance.GetPlayer.transform);
            instance.procame.enabled = true;
        }

    }
    public void MyDestroy(GameObject obj, float Delay = 0)
    {
        // The delay runs as a DOTween sequence, so DOTween.KillAll in Restart cancels pending
        // removals. When it ends the object is hidden at once and destroyed three seconds later,
        // or its whole parent is destroyed if the parent's name contains Bullet.
        DG.Tweening.DOTween.Sequence().AppendInterval(Delay).AppendCallback(() => {
            obj.SetActive(false);
            if (obj.transform.parent != null && obj.transform.parent.gameObject.name.Contains("Bullet"))
                Destroy(obj.transform.parent.gameObject, 3);
            else
                Destroy(obj, 3);

        });
    }
    DG.Tweening.Tweener setskycolor;
    public void Set_Infinit_天空_颜色(string color)
    {
        if (setskycolor != null)
        {
            // Killing the previous fade keeps two tweens from driving the background color at
            // once.
            setskycolor.Kill();
        }
        Color outcolor = new Color();
        ColorUtility.TryParseHtmlString(color, out outcolor);
        if (outcolor != Camera.main.backgroundColor)
        {
            // White stands for defaultColor: "#FFFFFF" parses to white, so the camera fades to
            // defaultColor over one second.
            if (outcolor == Color.white)
            {
                outcolor = defaultColor;
            }
            setskycolor = Camera.main.DOColor(outcolor, 1f);
        }
    }
    public void Set_天空_颜色(string color)
    {
        Color outcolor = new Color();
        ColorUtility.TryParseHtmlString(color, out outcolor);
        if (outcolor != Camera.main.backgroundColor)
        {
            if (outcolor == Color.white)
            {
                outcolor = defaultColor;
            }
            Camera.main.backgroundColor = outcolor;
        }
    }
    DG.Tweening.Sequence RestartSequence;
    public void Restart()
    {
        // A call during the three-second wait does nothing because the sequence already exists.
        if (RestartSequence == null)
            RestartSequence = DG.Tweening.DOTween.Sequence().AppendInterval(3).AppendCallback(() =>
            {
                // All tweens, including this one, are killed and the cache cleared before the
                // reload, so no tween from the old scene keeps running.
                instance = null;
                DG.Tweening.DOTween.KillAll();
                DG.Tweening.DOTween.ClearCachedTweens();
                UbhObjectPool.instance.ReleaseAllBullet();
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            });
    }
    public void 通用_播放音效(string Name)
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound(Name);
    }
}
