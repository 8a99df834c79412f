/*
 * Keeps a music object across scene loads, destroying this one when two or more objects carry the
 * Music tag.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    void Awake()
    {
        GameObject[] musicObj = GameObject.FindGameObjectsWithTag("Music");
        foreach(GameObject o in musicObj)
        {
            Debug.Log(o);
        }
        if(musicObj.Length >= 2)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
