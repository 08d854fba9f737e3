/*
 * Checkpoint ordered by shunxu. When a Player-tagged object whose name contains 子弹 or UU果汁 touches
 * it, it saves the order and a copy of the player's bullet data in GameCenter's statics. On scene
 * start, the checkpoint whose shunxu matches the saved order turns green and fires NowSavePoint.
 * It then moves the player to GameCenter.SavePoints at that index, restores a copy of the saved
 * bullet data and snaps the camera to follow the player.
 */
using UnityEngine;
using UnityEngine.Events;

public class SavePoint : MonoBehaviour
{
    public bool Save;

    public int shunxu;

    public UnityEvent NowSavePoint;
    public Transform Savetansform;
    public Transform AimTransform;

    public void SetPosition()
    {
        transform.position = Savetansform.position;


    }

    void Start()
    {
        if (GameCenter.SavePointOrder == shunxu)
        {
            GetComponent<SpriteRenderer>().color = Color.green;


        }
        if (GameCenter.SavePointOrder == shunxu)
        {
            NowSavePoint.Invoke();
            if (AimTransform && Savetansform)
            {
                AimTransform.position = Savetansform.position;

            }
            // SavePoints is indexed by the saved order, so its entries must line up with the
            // shunxu values.
            GameCenter.instance.GetPlayer.transform.position = GameCenter.instance.SavePoints[GameCenter.SavePointOrder].position;
            GameCenter.instance.GetPlayer.BulletData = 子弹数据.CopyData(GameCenter.PlayerBulletData);
            GameCenter.instance.procame.MoveCameraInstantlyToPosition(transform.position + new Vector3(0, 5, 0));
            GameCenter.instance.procame.AddCameraTarget(GameCenter.instance.GetPlayer.transform, 1, 1);
            GameCenter.instance.procame.enabled = true;

        }


    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name.Contains("子弹") || other.gameObject.name.Contains("UU果汁"))
        {
            // Only a checkpoint later than the saved one can save, so touching an earlier one does
            // nothing; Save stops this checkpoint from saving twice.
            if (other.gameObject.CompareTag("Player") && !Save && shunxu > GameCenter.SavePointOrder)
            {
                GameCenter.SavePointOrder = shunxu;
                GameCenter.PlayerBulletData = 子弹数据.CopyData(GameCenter.instance.GetPlayer.BulletData);
                GetComponent<SpriteRenderer>().color = Color.green;
                Save = true;

            }

        }


    }
}
