// Stand-in for the Pixel Perfect Camera asset, outside code that no registry serves: the two settings
// that PixelSnap reads off the camera, and the Vector3.xy() extension it calls.
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public bool retroSnap;
    public float assetsPixelsPerUnit = 100f;
}

public static class VectorExtensions
{
    /// <summary>The x and y of a Vector3.</summary>
    public static Vector2 xy(this Vector3 v) => new Vector2(v.x, v.y);
}
