using UnityEngine;

public class BlackBackScript : MonoBehaviour
{
    public GameObject panelBlock;

    private void OnEnable()
    {
        panelBlock.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        panelBlock.gameObject.SetActive(false);
    }
}
