/*
 * The script of LoadingScene: loads the shop scene that MapShopScript.GoTo saved as CurrentLevel,
 * or the first shop when none was saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneScript : MonoBehaviour
{
    public string firstShopScene = "Shop1";

    void Start()
    {
        SceneManager.LoadScene(PlayerPrefs.GetString("CurrentLevel", firstShopScene));
    }
}
