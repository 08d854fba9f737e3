/*
 * Applies Dodelta(-1000) to any colliding body with Health, on first contact and again each
 * physics step the contact lasts; God makes the body ignore it.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
public class Ground : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetComponent<Health>())
        {
            other.gameObject.GetComponent<Health>().Dodelta(-1000);
        }
    }
    private void OnCollisionStay2D(Collision2D collision)
    {

        if (collision.gameObject.GetComponent<Health>())
        {
            collision.gameObject.GetComponent<Health>().Dodelta(-1000);
        }
    }
}
