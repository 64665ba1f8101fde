/*
 * Holds the city map's shop entries and the map's close button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapScript : MonoBehaviour {

    public MapShopScript[] shops;

    public Button closeButton;

}
