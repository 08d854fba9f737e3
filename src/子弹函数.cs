/*
 * Event helpers for a bullet: clamping its velocity to ±火焰弹速度 after its first contact, e.g. (8,
 * -7) to (5, -5), and turning Speed degrees per call.
 */
using UnityEngine;

public class 子弹函数 : MonoBehaviour
{
    public bullet myself;
    public Vector2 火焰弹速度 = new Vector2(5, 5);
    public void 限制弹的速度()
    {
        if (myself.JudgeIsCollider())
        {
            myself.Myrigidbody.velocity = new Vector2(Mathf.Clamp(myself.Myrigidbody.velocity.x, -火焰弹速度.x, 火焰弹速度.x), Mathf.Clamp(myself.Myrigidbody.velocity.y, -火焰弹速度.y, 火焰弹速度.y));
        }
    }
    public void 旋转(float Speed)
    {
        transform.Rotate(0, 0, Speed);
    }

}
