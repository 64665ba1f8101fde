/*
 * Shows all child objects when any 2D collider enters this object's trigger, and hides them all on
 * each exit.
 */
using UnityEngine;

public class MyOcclusionScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);
    }
}
