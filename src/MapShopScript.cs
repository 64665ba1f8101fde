/*
 * Drives one shop on the city map. It shows the shop's localized name, its price or silhouette
 * while locked, an arrow when it is the current scene, and a button that moves to its scene. Init
 * must run before Update, Show or Open, because Init looks up the animator, arrow and cost text.
 * Open unlocks the shop and plays the unlock animation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapShopScript : MonoBehaviour {

    [Header("Название магазина")]
    public string shopName;

    [Header("Загружаемая сцена")]
    public string sceneName;

    [Header("Сколько денег накопить")]
    public double cost;

    [Header("Является ли открытым")]
    public bool isOpened;

    Text costText;

    public Text nameText;

    GameObject arrow;

    Animator anim;

    public Image siluetImage;

    public Button goToButton;

    public Button closeButton;

    bool isLoading;

    [Header("Существует ли вообще")]
    public bool isExist = true;

    void Start () {
		
	}

    public void Init() {

        arrow = transform.Find("arrow").gameObject;

        nameText.text = GameCore.Localization.Localizer.instance.GetText(shopName);
        
        anim = GetComponentInChildren<Animator>();
        costText = transform.Find("MoneyCost").GetComponentInChildren<Text>();

        arrow.SetActive(false);

        if (isOpened && isExist) {
            costText.transform.parent.gameObject.SetActive(false);
            siluetImage.gameObject.SetActive(false);

            if (SceneManager.GetActiveScene().name == sceneName) {
                arrow.SetActive(true);
            }
            else {
                arrow.SetActive(false);
            }


        } else {
            costText.text = MathHelper.DoubleToBeautyText(cost);
        }

        if (SceneManager.GetActiveScene().name == sceneName) {
        }
        else {
            // The button for the current scene keeps whatever state it had. Other shops are usable
            // only when both opened and existing.
            goToButton.interactable = isOpened && isExist;
        }

        if (!isExist) {

            costText.transform.parent.gameObject.SetActive(false);

        }

    }

    public void ReturnSpeed() {
        anim.speed = 1;
        isLoading = false;
        Show(true);
    }

    public void Show(bool mode) {

        Image[] images = anim.GetComponentsInChildren<Image>();

        foreach (Image image in images) {
            image.enabled = mode;
        }


    }

    public void Open() {

        isOpened = true;
        goToButton.interactable = isOpened && isExist;

        Init();

        // A speed of 1000 runs the animator almost instantly to its opened state while its images
        // are hidden. ReturnSpeed restores speed and images after up to half a second.
        anim.speed = 1000;
        Show(false);

        isLoading = true;

        Invoke("ReturnSpeed", Random.Range(0f,0.5f));
        
    }

    public bool IsLoading() {
        return isLoading;
    }

    public void GoTo() {

        if (SceneManager.GetActiveScene().name != sceneName) {

            // Progress is saved and the target scene is stored in PlayerPrefs before switching,
            // because LoadingScene is loaded instead of the shop scene itself.
            Camera.main.GetComponent<MainScript>().Save();                          

            PlayerPrefs.SetString("CurrentLevel", sceneName);
            PlayerPrefs.SetInt("PerScenesLoading", 1);

            SceneManager.LoadScene("LoadingScene");

        } else {

            // Choosing the shop that is already loaded just closes the map.
            closeButton.onClick.Invoke();
        }
    }


    // Update is called once per frame
    void Update () {
        anim.SetBool("Opened", isOpened && isExist);
    }
}
