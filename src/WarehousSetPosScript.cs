/*
 * Lays out every WorkshopScript in the scene as a vertical column, also in edit mode through the
 * SetLevels menu item. SetPoses sorts them from highest to lowest y, aligns the top one to the
 * tube's x plus distFromTube, then places each next one betweenDistance below the previous.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WarehousSetPosScript : MonoBehaviour
{
    public float betweenDistance;
    public float distFromTube;
    public Transform tube;

    // Use this for initialization
    void Start()
    {

    }

    [ContextMenu("SetLevels")]
    public void SetLevels()
    {
        SetPoses();

    }

    public void SetPoses()
    {
        List<WorkshopScript> ws = new List<WorkshopScript>(FindObjectsOfType<WorkshopScript>());
        if (ws.Count == 0)
        {
            return;
        }
        ws.Sort((WorkshopScript a, WorkshopScript b) =>
        {
            if (a.transform.position.y > b.transform.position.y)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        });

        if (tube != null)
        {
            Vector3 wPos = ws[0].transform.position;
            ws[0].transform.position = new Vector3(tube.position.x + distFromTube, wPos.y, wPos.z);
        }
        for (int i = 1; i < ws.Count; i++)
        {
            // Copies the previous workshop's full position, so all share the top one's x and z;
            // with a distance of 2 and the top one at y 10, the next go to 8, then 6.
            ws[i].transform.position = ws[i - 1].transform.position + Vector3.down * betweenDistance;
        }
    }
}
