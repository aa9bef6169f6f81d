/*
 * Waits nextSceneTime seconds after Start, then loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour 
{
    public int nextSceneTime;

    void Start()
    {
        Invoke("LoadScene", nextSceneTime);
    }

    void LoadScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
