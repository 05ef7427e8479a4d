using UnityEngine;
using UnityEngine.UI;

public class Scroller : MonoBehaviour
{
    Vector3 startPosition;
    public float scrollSpeed;
    public float tileSizeZ = 1f;

    // Start is called before the first frame update
    void Start()
    {
        // Scrolling is measured from here, so moving the object at runtime does not change where
        // it scrolls.
        startPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Sets the new position based off dividing how long has 
        // been ellapsed since the game has started by the speed
        // that was provided.
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        // Repeat wraps into [0, tileSizeZ). For example, speed 0.5 at time 3 gives 1.5, which
        // wraps to 0.5 with tileSizeZ 1.
        transform.position = startPosition + Vector3.up * newPosition;
    }
}
