/*
 * Logs, then asks the IAP controller to restore earlier purchases.
 */
using UnityEngine;

public class RestorePurchaces : MonoBehaviour
{
    public void Restore()
    {
        Debug.Log("Restore");
        IAPController.Instance().RestorePurchases();
    }  
}
