using UnityEngine;

public class offsetMaterial_Y : MonoBehaviour
{
    public float scrollSpeed;
    public Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any renderer assigned in the inspector.
        rend = GetComponent<Renderer>();

    }

    // Update is called once per frame
    void Update()
    {
        float offset = Time.time * scrollSpeed;

        // The material property makes a per-renderer copy. The offset grows without limit and
        // relies on repeat wrapping.
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));

    }
}
