/*
 * Title-screen character that caps the frame rate at 60. Any key press disables its line and
 * spring joint so the spring no longer holds it. Hitting an object named BeginGame loads the Begin
 * scene. Hitting anything else spawns Blood at its position, hides it and loads JoinGame one
 * second later through a DOTween sequence.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

public class miniPlayer : MonoBehaviour
{
    public GameObject Blood;
    public LineRenderer line;
    public SpringJoint2D sprint;
    void Start()
    {
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
   
            line.enabled = false;
            sprint.enabled = false;

        }


    }

    void OnCollisionEnter2D(Collision2D other)
    {

        if (other.gameObject.name=="BeginGame")
        {
            SceneManager.LoadScene("Begin");
        }
        else
        {
            var blood = Instantiate(Blood);
            blood.transform.position = transform.position;
            gameObject.SetActive(false);
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                SceneManager.LoadScene("JoinGame");

            });

        }
      
    }
}
