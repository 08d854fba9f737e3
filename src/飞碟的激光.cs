/*
 * Casts a laser from point1 each frame and in the editor, aimed by Angle, and applies
 * Dodelta(-9999) to the player when the ray hits layer 14. 飞碟最后的攻击 runs a chase-and-fire loop
 * whose kill callback does a final aimed sweep and fly-off.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Globalization;

public class 飞碟的激光 : MonoBehaviour
{
    public LineRenderer line;
    public float Angle;
    public Transform point1;
    public Vector2 Point2;
    public bool open = true;
    public bool stop;
    /// <summary>
    /// Loop built by 飞碟最后的攻击; 飞碟死亡 kills it, which also runs its OnKill callback.
    /// </summary>
    Sequence myse;
    private void OnDrawGizmosSelected()
    {
        DrawLine();
    }
    void Update()
    {
        DrawLine();
    }
    public void DrawLine()
    {
        if (open)
        {
            // Angle 0 points straight down; positive angles rotate about the object's forward
            // axis.
            Vector2 CalPos = Quaternion.AngleAxis(Angle, transform.forward) * Vector2.down;
            RaycastHit2D raycastHit2D = MyTools.CreateOffsetRaycast(point1.position, Vector2.zero, CalPos, Mathf.Infinity, 16448);
            line.SetPosition(0, point1.position);
            Point2 = raycastHit2D.point;
            if (!stop)
            {
                line.SetPosition(1, Point2);
            }
            if (raycastHit2D)
            {
                if (raycastHit2D.collider.gameObject.layer == 14)
                {
                    GameCenter.instance.GetPlayer.myhealth.Dodelta(-9999);
                }
            }
        }
    }
    public void 激光关()
    {
        open = false;
        line.enabled = false;
    }
    public void 激光开()
    {
        open = true;
        line.enabled = true;
        MasterAudio.PlaySound("激光2");
    }
    /// <summary>
    /// Direction is "target,seconds,hold,return": e.g. "30,0.3,1,1" swings to 30 degrees in 0.3 s,
    /// holds 1 s, returns to 0 over 1 s.
    /// </summary>
    public void 激光角度(string Direction)
    {
        if (Direction.Length <= 0)
        {
            Direction = "0,0,0,0";
        }

        string[] fields = Direction.Split(',');
        DOTween.To(() => Angle, (X) => Angle = X, float.Parse(fields[0], CultureInfo.InvariantCulture), float.Parse(fields[1], CultureInfo.InvariantCulture)).OnComplete(
            () => DOTween.Sequence().AppendInterval(float.Parse(fields[2], CultureInfo.InvariantCulture)).AppendCallback(
                () => DOTween.To(() => Angle, (X) => Angle = X, 0, float.Parse(fields[3], CultureInfo.InvariantCulture))));
    }
    public void 激光延迟关(float time)
    {
        DOTween.Sequence().AppendInterval(time).AppendCallback(
            () => 激光关());

    }
    public void 飞碟死亡()
    {
        myse.Kill();
        Instantiate(GameCenter.instance.AllPrefab["飞机爆炸"], transform.position, transform.rotation);
        GameObject s = Instantiate(GameCenter.instance.AllPrefab["道具_跟踪"]);
        s.transform.position = transform.position;
        GameCenter.instance.MyDestroy(gameObject);
    }
    public void 飞碟最后的攻击()
    {
        float during = 0;
        Transform Playertransform = GameCenter.instance.GetPlayer.transform;

        // Each of 3 loops: for 1 s the x eases 4% per update toward the player's x, then after 0.1
        // s the laser fires for 2 s.
        myse = DOTween.Sequence().Append(DOTween.To(() => during, (X) => during = X, 1, 1)
            .OnUpdate(() => transform.position = Vector3.Lerp(transform.position, new Vector3(Playertransform.position.x, transform.position.y, transform.position.z), 0.04f)))
            .AppendInterval(0.1f)
            .AppendCallback(() => { during = 0; 激光开(); }).AppendInterval(2.0f)
            .AppendCallback(() => 激光关()).SetLoops(3)
            .OnKill(() =>
            {
                // DOTween also runs OnKill when the finished sequence is auto-killed; the final
                // sweep runs only while health is above zero.
                if (GetComponent<Health>().CurrentHealth > 0)
                {
                    激光开();
                    // Aims 3 units along FaceDirection from the player; the signed angle from the
                    // current beam becomes the new Angle.
                    Vector2 pos2 = ((Vector2)GameCenter.instance.GetPlayer.transform.position + GameCenter.instance.GetPlayer.FaceDirection * Vector2.right * 3f - (Vector2)point1.position).normalized;
                    float refer = Vector2.SignedAngle(Vector3.Normalize(Point2 - (Vector2)point1.position), pos2);
                    激光角度(refer.ToString(CultureInfo.InvariantCulture) + ",0.3,1,1");
                    // After 4 s the beam end freezes, the laser turns off and the object slides
                    // 200 units right over 10 s before removal.
                    DOTween.Sequence().AppendInterval(4).AppendCallback(() =>
                    {
                        stop = true;
                        激光关();
                        transform.DOMoveX(transform.position.x + 200, 10).OnComplete(()=>GameCenter.instance.MyDestroy(gameObject));
                    });
                }
            });
            
    }
}
