/*
 * Tracks a float health starting at maxhealth. Dodelta adds a signed amount, so damage is
 * negative, and fires OnGetAttack unless God is set. Reaching zero or below latches isdie and
 * raises OnDie once.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
    [Header("基础数据")]
    [SerializeField]
    private float maxhealth = 1f;
    /// <summary>
    /// 获取最大血量
    /// </summary>
    public float GetMaxHealth => maxhealth;
    [SerializeField]
    private float currenthealth;
    [SerializeField]
    private bool isdie;
    public bool God;
    public bool 免疫子弹;
    public Player player;
    [Header("回调函数")]
    public UnityEvent OnDie;
    public UnityEvent OnGetAttack;
    [MasterAudio.SoundGroup]
    public string DieSound;
    [MasterAudio.SoundGroup]
    public string GetAttackSound;
    /// <summary>
    /// 当前体力
    /// </summary>
    public float CurrentHealth 
    { 
        get =>currenthealth;
        set 
        {
            currenthealth = value;
            if (currenthealth <= 0 && !isdie)
            {
                isdie = true;
                // GetPersistentEventCount counts only inspector-assigned listeners, so the die
                // sound added in Awake plays only if at least one listener was assigned in the
                // inspector.
                if (OnDie?.GetPersistentEventCount() > 0)//如果有回调函数
                {
                    OnDie.Invoke();
                }

            }
        }
    }
    public bool Die()
    {
        return CurrentHealth <= 0;
    }
    public bool Alive()
    {
        return CurrentHealth > 0;
    }
    private void Awake()
    {
        CurrentHealth = maxhealth;
        player = GetComponent<Player>();
        OnDie.AddListener(() => { MasterAudio.PlaySound(DieSound); });
        OnGetAttack.AddListener(() => { MasterAudio.PlaySound(GetAttackSound); });
        
    }
    /// <summary>
    /// 体力多变
    /// </summary>
    /// <param name="Damage"></param>
    /// <returns> 返回体力变量</returns>
    public float Dodelta(float Damage)
    {
        if (!God)
        {
            // Example: at health 1, Dodelta(-1000) leaves -999, sets isdie and raises OnDie before
            // OnGetAttack fires.
            CurrentHealth += Damage;
            OnGetAttack.Invoke();
        }
        return CurrentHealth;
    }
}
