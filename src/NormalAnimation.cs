/*
 * Plays a list of sprites frame by frame, then may spawn a follow-up object and destroys its
 * parent or itself. OnEnable starts the coroutine when PlayAwake is set; Start plays StartSound.
 * AttackArea separately damages every Health within OnDestroy.R.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;

public class NormalAnimation : MonoBehaviour
{
    public bool PlayAwake = true;
    public bool IsDestroy = true;
    public float speed = 1;
    public AreaAttack OnDestroy;
    public SoundPlay StartSound;
    public float RandomPlayTime;
    public bool DestroyParent = true;
    public List<Sprite> Animation;
    public bool Loop;
    public bool PlayOver;
    public GameObject OverSpawn;
    public Transform Aimpostion;
    public float YieldSpawn;
    public float DestroyTime;
    public bool backrun;
    void Start()
    {
        // The start offset into the clip is random between 0 and RandomPlayTime; with
        // RandomPlayTime 0 it is 0.
        StartSound.OnStart.AddListener(() => { MasterAudio.PlaySoundAndForget(StartSound.laserSound, useStartTime: Random.Range(0, RandomPlayTime)); });
        StartSound.OnStart.Invoke();
    }
    public void AttackArea()
    {
        foreach (var item in Physics2D.OverlapCircleAll(transform.position, OnDestroy.R))
        {
            if (item.name.Contains("Brick"))
            {
                item.GetComponent<Traps>().IsUse = true;
            }
            if (item.GetComponent<Health>())
            {
                // Dodelta adds the value, so OnDestroy.Damage must be negative to hurt.
                if (!item.GetComponent<Health>().免疫子弹)
                    item.GetComponent<Health>().Dodelta(OnDestroy.Damage);
            }
        }
    }
    public virtual void Play()
    {
        StartCoroutine(PlayAnimation());
    }
    /// <summary>
    /// With PlayAwake it plays each time it is enabled, the first time included (OnEnable runs
    /// before Start).
    /// </summary>
    private void OnEnable()
    {
        if (PlayAwake)
            Play();
    }

    IEnumerator PlayAnimation()
    {
        if (Animation.Count > 0)
        {
            // With Loop set the passes repeat forever and the steps after the loop are never
            // reached.
            do
            {
                if (!backrun)
                {
                    for (int i = 0; i < Animation.Count; i++)
                    {
                        GetComponent<SpriteRenderer>().sprite = Animation[i];
                        // Each frame lasts speed × 0.035 s: speed 1 over 10 frames gives 0.35 s
                        // per pass.
                        yield return new WaitForSeconds(speed * 0.035f);
                    }
                }
                else
                {
                    for (int i = Animation.Count - 1; i >= 0; i--)
                    {
                        GetComponent<SpriteRenderer>().sprite = Animation[i];
                        yield return new WaitForSeconds(speed * 0.035f);
                    }
                }
            }
            while (Loop);
        }
        yield return new WaitForSeconds(YieldSpawn);
        PlayOver = true;
        if (OverSpawn != null)
        {
            var spawned = Instantiate(OverSpawn);
            spawned.name = OverSpawn.name;
            spawned.transform.position = Aimpostion.position + new Vector3(0, 0, -0.01f);
        }
        // On the parent branch OnDestroy.OnDestroy is not invoked; it runs only when the object
        // destroys itself.
        if (transform.parent!=null&&DestroyParent)
            Destroy(transform.parent.gameObject, DestroyTime);
        else if (IsDestroy)
        {
            Destroy(gameObject, DestroyTime);
            OnDestroy.OnDestroy.Invoke();
        }
    }
}
