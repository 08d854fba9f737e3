/*
 * Exposes one method handing its own GameObject to GameCenter.instance.MyDestroy.
 */
using UnityEngine;

public class FX : MonoBehaviour
{
    public void 通用_Any_删除()
    {
        GameCenter.instance.MyDestroy(gameObject);
    }
}
