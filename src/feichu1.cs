using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class feichu1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(重新开始());
    }

    // Update is called once per frame
    void Update()
    {
        // Spins 60 degrees per second and drifts right by half a unit per second.
        transform.Rotate(new Vector3(0, 0, 60)*Time.deltaTime);
        transform.position += Vector3.right*Time.deltaTime/2;
    }
    IEnumerator 重新开始()
    {
        // After 5 s the "Begin" scene loads.
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("Begin");
    }
}
