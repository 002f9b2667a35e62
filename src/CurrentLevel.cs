/*
 * Shows the level number in this object's Text as the build index minus prevSceneCount; for
 * example, build index 5 shows 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CurrentLevel : MonoBehaviour {

    
    public static int prevSceneCount = 1; //level ana ekranda kalan!!!         

    void Awake() {
        transform.GetComponent<Text>().text = ((SceneManager.GetActiveScene().buildIndex) - prevSceneCount).ToString(); //prevSceneCount a dokunma!
    }                              

    
}
