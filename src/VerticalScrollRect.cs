using UnityEngine;
using UnityEngine.UI;

public class VerticalScrollRect : MonoBehaviour {

    [Range(0, 1)]
    public float normPosition = 0;

	// Use this for initialization
	void Start () {

        SetPosition();
	}

    [ContextMenu("SetPosition")]
    public void SetPosition()
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = normPosition;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
