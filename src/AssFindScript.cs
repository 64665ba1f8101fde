/*
 * Locates a marker in a sprite's texture, a red pixel with a green one to its right, and returns
 * its world position; the context menu entry places assPos there.
 */
using UnityEngine;

public class AssFindScript : MonoBehaviour
{
    public Transform assPos;
    public static Vector3 FindAss(SpriteRenderer rend, Sprite sp)
    {
        Texture2D tex = sp.texture;
        Vector3 r = Vector3.zero;
        for (int i = 1; i < tex.width - 1; i++)
        {
            for (int j = 1; j < tex.height - 1; j++)
            {
                // break leaves only the inner loop, so a match in a later column replaces an
                // earlier one. GetPixel needs a readable texture.
                if (tex.GetPixel(i, j) == Color.red && tex.GetPixel(i + 1, j) == Color.green)//right
                {
                    // Pixel coordinates become offsets from the texture centre. A 100×100 texture
                    // at 100 pixels per unit and scale 1 gives (-0.1, 0.1) for pixel (40, 60), and
                    // the transform position is then added.
                    r = new Vector3(i * rend.transform.localScale.x, j * rend.transform.localScale.y, 0) / sp.pixelsPerUnit + rend.transform.position - new Vector3(tex.width / sp.pixelsPerUnit * rend.transform.localScale.x, tex.height / sp.pixelsPerUnit * rend.transform.localScale.y, 0) / 2;
                    break;
                }
            }
        }
        // Finally rotates the point by the renderer's rotation around its position.
        return RotatePointAroundPivot(r, rend.transform.position, rend.transform.rotation.eulerAngles);
    }
    [ContextMenu("FindPixel")]
    public void Find()
    {
        SpriteRenderer rend = GetComponent<SpriteRenderer>();
        assPos.transform.position = FindAss(rend, rend.sprite);
    }
    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(angles) * dir; 
        point = dir + pivot; 
        return point;
    }
}
