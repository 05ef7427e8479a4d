/*
 * Sets the scene skybox to the material picked in this object's Dropdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkyboxChanger : MonoBehaviour
{
    public Material[] Skyboxes;

    private Dropdown _dropdown;

    public void Awake()
    {
        _dropdown = GetComponent<Dropdown>();
    }

    public void ChangeSkybox()
    {
        // The dropdown value indexes Skyboxes, so the array order must match the options.
        RenderSettings.skybox = Skyboxes[_dropdown.value];
        RenderSettings.skybox.SetFloat("_Rotation", 0f);
    }
}
