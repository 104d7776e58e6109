using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // manager init
        GameSoundManager.Instance.Init();
        // Both managers are set up before the scene switch so the main level finds them ready.
        GameResourceManager.Instance.Init();
        // wait
        yield return new WaitForSeconds(1.5f);
        // start main scene
        SceneManager.LoadScene("Game");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
