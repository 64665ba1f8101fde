/*
 * Only stores gizmo marker settings: size, color and whether to draw axes.
 */
using UnityEngine;

public class GizmosPoints : MonoBehaviour
{
    public float size = 0.5f;
    public Color color = Color.green;
    public bool drawAxis = false;
}
