/*
 * Shows panelBlock while this object is enabled and hides it again when this object is disabled.
 */
using UnityEngine;

public class BlackBackScript : MonoBehaviour
{
    public GameObject panelBlock;

    private void OnEnable()
    {
        panelBlock.SetActive(true);
    }

    private void OnDisable()
    {
        panelBlock.SetActive(false);
    }
}
