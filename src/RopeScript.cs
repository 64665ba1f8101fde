/*
 * Draws a sagging rope as a LineRenderer between two transforms, including in edit mode. Inner
 * points aim at evenly spaced spots on the straight line, lowered by a sine-shaped sag that
 * shrinks as the measured rope length nears stretchingLength. Update eases points toward these
 * targets, while OnEnable and InstantPoses snap them there. Each pass stores the measured length,
 * which sets the next pass's sag.
 */
using UnityEngine;
 
 [ExecuteInEditMode]
 [RequireComponent(typeof(LineRenderer))]
 public class RopeScript : MonoBehaviour
 {
     LineRenderer lineRend;
     public int segmentsCount = 3;
     public Transform startPos;
     public Transform endPos;
     public float gravityForce = 2f;
     public float stretchingLength = 5f;
     float segmentStrechedLength;
     /// <summary>
     /// Rope length from the previous pass. It starts at 0, which gives full sag.
     /// </summary>
     float length;
     public float airMove = 1f;
     
     void Start()
     {
         
     }

     void Update()
     {
         if(startPos == null || endPos == null)
         {
             return;
         }
 
         SetRopePoses(false);
     }

     public void InstantPoses()
     {
         SetRopePoses(true);
     }

     private void OnEnable()
     {
         if(startPos == null || endPos == null)
         {
             return;
         }
 
         InstantPoses();
     }

     public void SetRopePoses(bool instant = false)
     {
         if(lineRend == null)
         {
             lineRend = GetComponent<LineRenderer>();
         }
 
         // The line has two end points plus segmentsCount inner points, so 3 segments give 5
         // positions.
         if(lineRend.positionCount != 2 + segmentsCount)
         {
             lineRend.positionCount = segmentsCount + 2;
         }
 
         lineRend.SetPosition(0, startPos.position);
         lineRend.SetPosition(lineRend.positionCount - 1, endPos.position);
         segmentStrechedLength = stretchingLength / (segmentsCount + 1);
        float ropeLength = 0;
        for (int i = 1; i < lineRend.positionCount - 1; i++)
        {
            Vector3 pos = lineRend.GetPosition(i);
            // Evenly spaced point on the straight line; with 5 positions, i = 2 is the midpoint.
            Vector3 targetPos = startPos.position + (endPos.position - startPos.position) / (lineRend.positionCount - 1) * i;
            Vector3 nextPos = lineRend.GetPosition(i + 1);
            Vector3 prevPos = lineRend.GetPosition(i - 1);
            float nextLength = (nextPos - pos).magnitude;
            float prevLength = (prevPos - pos).magnitude;
            float targetToNextLength = (nextPos - targetPos).magnitude;

            // Sag is gravityForce × sin(π·i/positionCount) × (1 −
            // clamp01(length/stretchingLength)). Example: gravity 2, i = 2 of 5, length 2.5 of 5
            // gives 2 × 0.951 × 0.5, about 0.95 down.
            targetPos += Vector3.down * gravityForce * Mathf.Sin(((float)i / (float)lineRend.positionCount) * Mathf.PI) * (1f - Mathf.Clamp01(length / stretchingLength));
            // Ratio of the current gap to the next point over the target's gap to it. A point
            // stretched farther from its neighbour eases faster.
            float stretch = nextLength / targetToNextLength;
            Vector3 finalPos = pos;
            if (!instant)
            {
                // Vector3.Lerp clamps the factor to 1, so large frame times or stretch values land
                // the point on its target.
                finalPos = Vector3.Lerp(pos, targetPos, Time.deltaTime * airMove * stretch);
            }
            else
            {
                finalPos = targetPos;
            }
            lineRend.SetPosition(i, finalPos);
            // Each step adds the segment from this point's old position to the next point. The
            // segment before the first inner point is added after the loop.
            ropeLength += (lineRend.GetPosition(i + 1) - pos).magnitude;
        }

        ropeLength += (lineRend.GetPosition(1) - lineRend.GetPosition(0)).magnitude;
        length = ropeLength;
     }
 }
