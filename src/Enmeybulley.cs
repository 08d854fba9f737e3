/*
 * On any trigger entry, passes Damage to the other object's Health.Dodelta, if it has one, and
 * deactivates itself.
 */
using UnityEngine;

public class Enmeybulley : MonoBehaviour
{
    public float Damage;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        collision.gameObject.GetComponent<Health>()?.Dodelta(Damage);
        gameObject.SetActive(false);
    }
}
