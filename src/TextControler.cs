/*
 * Steps through the child Text components one per call, showing each in turn and hiding the
 * previous one, then asks the scene manager for the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class TextControler : MonoBehaviour
{
    Text[] texts;
    MySceneManager mySceneManager;
    int textNumber=0;
    // Start is called before the first frame update
    void Start()
    {
        texts=GetComponentsInChildren<Text>();
        mySceneManager = MySceneManager.instance_;
    }

   public void ShowNextText()
    {
        // With three texts, the first two calls show texts 0 and 1, and the third loads the next
        // scene.
        if (textNumber<texts.Length-1)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (textNumber == i)
                {
                    Debug.Log(textNumber);
                    texts[i].enabled = true;
                    if (i >= 1)

                    {
                        texts[i- 1].enabled = false;
                    }
                }
            }
            textNumber++;
        }

        else
        {
            mySceneManager.LoadNextScene();
        }
    }
}
