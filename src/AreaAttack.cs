using UnityEngine.Events;

/// <summary>
/// Damage dealt within radius R, and what runs when the owner is removed.
/// </summary>
[System.Serializable]
public class AreaAttack
{
    public float R;
    public float Damage;
    public UnityEvent OnDestroy;
}
