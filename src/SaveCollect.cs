/*
 * Keeps player bullet data, a spawn position and a death count across scene loads. Pressing R
 * restarts through GameCenter when one exists, and otherwise loads the Begin scene.
 */
using TMPro;
using UnityEngine;


//用来收集数值信息然后存储,方便数值转移
public class SaveCollect : MonoBehaviour
{

    public 子弹数据 PlayerBulletData;

    public Vector3 PlayerSpawnPos;

    public int DieCount;

    


    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }


    }


    public void Restart()
    {
        if (GameCenter.instance != null)
        {
            GameCenter.instance.Restart();

        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Begin");

        }
        
     
    }
}
