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
 
         if(lineRend.positionCount != 2 + segmentsCount)
         {
             lineRend.positionCount = segmentsCount + 2;
         }
 
         lineRend.SetPosition(0, startPos.transform.position);
         lineRend.SetPosition(lineRend.positionCount - 1, endPos.transform.position);
         segmentStrechedLength = stretchingLength / (segmentsCount + 1);
        float ll = 0;
        for (int i = 1; i < lineRend.positionCount - 1; i++)
        {
            Vector3 pos = lineRend.GetPosition(i);
            Vector3 pos2 = startPos.position + (endPos.position - startPos.position) / (lineRend.positionCount - 1) * i;
            Vector3 nextPos = lineRend.GetPosition(i + 1);
            Vector3 prevPos = lineRend.GetPosition(i - 1);
            float nextLength = (nextPos - pos).magnitude;
            float prevLength = (prevPos - pos).magnitude;
            float abbLength = (nextPos - pos2).magnitude;

            pos2 += Vector3.down * gravityForce * Mathf.Sin(((float)i / (float)lineRend.positionCount) * Mathf.PI) * (1f - Mathf.Clamp01(length / stretchingLength));
            float l = nextLength / abbLength;
            Vector3 finalPos = pos;
            if (!instant)
            {
                finalPos = Vector3.Lerp(pos, pos2, Time.deltaTime * airMove * l);
            }
            else
            {
                finalPos = pos2;
            }
            lineRend.SetPosition(i, finalPos);
            ll += (lineRend.GetPosition(i + 1) - pos).magnitude;
        }

        ll += (lineRend.GetPosition(1) - lineRend.GetPosition(0)).magnitude;
        length = ll;
     }
 }
