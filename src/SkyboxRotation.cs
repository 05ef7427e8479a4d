using UnityEngine;
using UnityEngine.UI;

public class SkyboxRotation : MonoBehaviour
{
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Sets the rotation of the skybox based on a constantly increasing
    // flaot value.
    void Update()
    {
        // The angle grows with Time.time and never wraps. The skybox material needs a _Rotation
        // property.
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * speed);
    }
}
