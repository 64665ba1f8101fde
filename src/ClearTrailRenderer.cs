/*
 * Each frame, including in edit mode, spaces a LineRenderer's points evenly from point1 to point2
 * and fades its start color by height.
 */
using UnityEngine;
 
[ExecuteInEditMode]
 public class ClearTrailRenderer : MonoBehaviour
 {
    public LineRenderer trail;
    public int pointNumber = 5;
    public Transform point1;
    public Transform point2;
    public float maxDistance = 1f;
     
     void Update()
     {
         if(trail.positionCount != pointNumber)
         {
             trail.positionCount = pointNumber;
             // The new point count is applied this frame; positions are written on the next
             // Update.
             return;
         }
 
         for(int i = 0; i < pointNumber;i++)
         {
             // With pointNumber 5, the interpolation factor runs 0, 0.25, 0.5, 0.75, 1.
             trail.SetPosition(i,Vector3.Lerp(point1.position, point2.position, (float)i / (float)(pointNumber - 1)));
         }
 
        // Alpha is scaled along with RGB, so the start color fades to transparent as point2
        // reaches this object's height.
        trail.startColor = Color.white * Mathf.Abs(point2.position.y - transform.position.y) / maxDistance;
        trail.endColor = new Color(1f, 1f, 1f, 0f);
     }
 }
