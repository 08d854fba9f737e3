/*
 * Spawns listed prefabs at their points when a matching collider enters, fires 检测到, and unless
 * IsInfinit removes itself after one use. Exits fire 离开 while a player exists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

public class 生成 : MonoBehaviour
{
    public UnityEvent 检测到;
    public UnityEvent 离开;
    public List<PointAndTrigger> AllSpawnObj;

    //删除//
    public bool IsInfinit;
    bool isuse;
    public string JudgeTag;// 可以不填//
    //参数//
    public List<float> 整型参数;
    public List<Transform> 对象参数;
    void OnTriggerEnter2D(Collider2D other)
    {
        // && binds tighter than ||: an empty JudgeTag accepts any collider, otherwise the tag must
        // match; isuse guards both.
        if (JudgeTag == "" && !isuse || JudgeTag != "" && other.CompareTag(JudgeTag) && !isuse)
        {
            foreach (PointAndTrigger i in AllSpawnObj)
            {
                Instantiate(GameCenter.instance.AllPrefab[i.ObjctName], i.point.position, i.point.rotation);
            }
            检测到.Invoke();
            if (!IsInfinit)
            {
                GameCenter.instance.MyDestroy(gameObject);
                isuse = true;
            }
        }
    }
    private void OnTriggerExit2D(Collider2D other)

    {
        // The tagged case skips the isuse check, so later exits still fire.
        if (JudgeTag == "" && !isuse || JudgeTag != "" && other.CompareTag(JudgeTag))
        {
            if (GameCenter.instance.GetPlayer)
            {
                离开.Invoke();
            }
        }
    }
    public void Set_AirWall(float offset_X)
    {
        if (GameCenter.instance.GetPlayer )
        {
            // The position is read when the 0.5 second delay ends, offset_X units to the right.
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
            {
                GameCenter.instance.AirWall.position = transform.position + Vector3.right * offset_X;
            });
        }
    }
}
