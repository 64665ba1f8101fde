/*
 * Pulls a RectTransform's top edge down by a fraction of the screen height, or resets both
 * vertical offsets to zero. It can copy its fraction and flag from another instance, and it also
 * runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AdaptIphoneX : MonoBehaviour
{
    public AdaptIphoneX getInfoFrom;
    [Range(-1, 1)]
    public float monoBrov;
    RectTransform rect;
    public bool isDebug = false;//is iphonex && adapt
    public bool inverseInformer = true;

    private void Awake()
    {
        isDebug = false;
    }
    // Start is called before the first frame update
    void Start()
    {
        Adapt();   
    }
    public void Adapt()
    {
        if (getInfoFrom != null)
        {
            // With inverseInformer set, the copied fraction is negated, so 0.05 becomes -0.05.
            monoBrov = getInfoFrom.monoBrov * (inverseInformer == true ? -1 : 1);
            isDebug = getInfoFrom.isDebug;
        }
        rect = GetComponent<RectTransform>();
        bool deviceIsIphoneX = false;
        if (deviceIsIphoneX)
        {
            if(!isDebug) Debug.LogError("deviceIsIphoneX");
        }
        if(isDebug || deviceIsIphoneX)
        {
            // With monoBrov 0.05 on a screen 2436 pixels high, offsetMax.y becomes -121.8.
            rect.offsetMax = new Vector2(rect.offsetMax.x, -Screen.height * monoBrov);
        }
        else
        {
            rect.offsetMin = new Vector2(rect.offsetMin.x, 0);
            rect.offsetMax = new Vector2(rect.offsetMax.x, 0);
        }
    }
}
