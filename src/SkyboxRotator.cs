/*
 * While toggled on, spins the current skybox by setting _Rotation from elapsed time; rotation
 * starts off.
 */
using UnityEngine;

public class SkyboxRotator : MonoBehaviour
{
    private bool _rotate;
    public float RotationPerSecond = 1f;

    protected void Update()
    {
        // The angle comes from Time.time, so toggling back on jumps ahead.
        if (this._rotate)
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * this.RotationPerSecond);
    }

    public void ToggleSkyboxRotation()
    {
        _rotate = !_rotate;
    }
}
