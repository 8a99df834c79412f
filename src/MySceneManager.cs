/*
 * Switches scenes by build index or by name and publishes itself through the static instance_.
 * instance_ is set in Start, so callers such as player death and enemy removal reach it only after
 * that Start has run. Update copies the active scene and its build index every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MySceneManager : MonoBehaviour
{
    public static MySceneManager instance_;
    public Scene currentScene;
    public int currentSceneNumber = 0;

    void Awake()
    {
        GameObject[] musicObj = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject o in musicObj)
        {
            Debug.Log(o);
        }
        if (musicObj.Length >= 2)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        instance_ = this;
    }

    // Update is called once per frame
    void Update()
    {
        this.currentScene = SceneManager.GetActiveScene();
        this.currentSceneNumber = this.currentScene.buildIndex;
    }

    public void StartGame()
    {
        // The number is set right after the load call, so a following LoadNextScene counts on from
        // 1.
        SceneManager.LoadScene(1);
        this.currentSceneNumber = 1;
    }

    public void LoadNextScene()
    {
        // Increments before loading, so from scene 1 the next call loads index 2; Update later
        // overwrites the number with the active index.
        this.currentSceneNumber += 1;
        SceneManager.LoadScene(this.currentSceneNumber);
    }

    public void RestartBattle()
    {
        SceneManager.LoadScene(2);
        this.currentSceneNumber = 2;
    }

    public void GameOver()
    {
        SceneManager.LoadScene("Game Over");
    }

    public void WinScreen()
    {
        SceneManager.LoadScene("Win Screen");
    }
}
