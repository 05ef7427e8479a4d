/*
 * Marker attribute with no data; applying it to a field is all it carries.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
    }
}
