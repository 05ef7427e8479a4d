/*
 * Snaps the object to a pixel grid only while it is drawn: before a camera renders it,
 * OnWillRenderObject moves the transform to a rounded position, and OnRenderObject then restores
 * the stored one. The two callbacks share actualPosition and shouldRestorePosition, so a position
 * is restored only after a snap was applied. Snapping runs only when the current camera has a
 * PixelPerfectCamera with retroSnap set.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour
{
    Sprite sprite;
    Vector3 actualPosition;
    bool shouldRestorePosition = false;

    void Start()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            sprite = spriteRenderer.sprite;
        }
        else
        {
            sprite = null;
        }
    }

    //Can't just use Update, since camera might have changed position anyway
    void OnWillRenderObject()
    {
        var cam = Camera.current;
        if (!cam)
        {
            return;
        }

        var pixelCam = cam.GetComponent<PixelPerfectCamera>();
        var retroSnap = pixelCam == null ? false : pixelCam.retroSnap;
        if (!retroSnap)
        {
            return;
        }

        shouldRestorePosition = true;
        // Saved before moving so the restore puts back the unsnapped position, and game logic
        // never sees the snapped one.
        actualPosition = transform.position;

        // Screen pixels per world unit, since an orthographic view spans twice orthographicSize
        // vertically; for example, 360 pixels high at size 5 gives 36.
        var pixelScale = cam.pixelHeight / (2f * cam.orthographicSize);
        var ppuUnit = 1f / pixelScale;

        Vector2 offset = cam.transform.position.xy();
        Vector2 snapPosition = actualPosition.xy();
        // Rounding is done relative to the camera so the grid moves with it. The offset is added
        // back afterwards.
        snapPosition -= offset;

        //"Camera integration" above handles even number by default, odd number handled below
        Vector2 snapCorrection = new Vector2(0f, 0f);
        // An odd screen width or height puts the camera centre mid-pixel, so the grid is shifted
        // by half a pixel.
        snapCorrection.x = cam.pixelWidth % 2 == 0 ? 0f : 0.5f;
        snapCorrection.y = cam.pixelHeight % 2 == 0 ? 0f : 0.5f;

        Vector2 pivotPointAdjustment = new Vector2(0f, 0f);
        Vector2 subpixelError = new Vector2(0f, 0f);

        if (sprite != null)
        {
            // Keeps only the fractional part of the pivot; for example, (8.5, 4) becomes (0.5, 0).
            var pivot = sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y));

            if (retroSnap)
            {
                //Need to snap pivot's subpixel error too
                subpixelError = pivot;
            }
            else
            {
                var spriteScale = pixelScale / sprite.pixelsPerUnit;
                pivot *= spriteScale;
                subpixelError = pivot - new Vector2(Mathf.Floor(pivot.x), Mathf.Floor(pivot.y));
                pivotPointAdjustment = pivot - subpixelError;
            }
        }

        //Multiply it back into world units
        if (retroSnap)
        {
            var assetPixelSize = pixelCam.assetsPixelsPerUnit;
            var assetPixelUnit = 1f / assetPixelSize;
            var drawnPixelScale = pixelScale / assetPixelSize;
            snapCorrection.x /= drawnPixelScale;
            snapCorrection.y /= drawnPixelScale;

            //Need to snap the sprite pivot point's subpixel error too, otherwise it'll jitter
            snapPosition.x = (Mathf.Round(snapPosition.x / assetPixelUnit - snapCorrection.x - subpixelError.x) + snapCorrection.x + subpixelError.x) * assetPixelUnit;
            // With 16 asset pixels per unit, x 1.03 becomes 16.48, which rounds to 16 and maps
            // back to 1.0 when both corrections are zero.
            snapPosition.y = (Mathf.Round(snapPosition.y / assetPixelUnit - snapCorrection.y - subpixelError.y) + snapCorrection.y + subpixelError.y) * assetPixelUnit;
        }
        else
        {
            snapPosition.x = (Mathf.Round(snapPosition.x / ppuUnit - snapCorrection.x - subpixelError.x) + snapCorrection.x + subpixelError.x + pivotPointAdjustment.x) * ppuUnit;
            snapPosition.y = (Mathf.Round(snapPosition.y / ppuUnit - snapCorrection.y - subpixelError.y) + snapCorrection.y + subpixelError.y + pivotPointAdjustment.y) * ppuUnit;
        }

        snapPosition += offset;

        // z is kept unsnapped.
        transform.position = new Vector3(
            snapPosition.x,
            snapPosition.y,
            actualPosition.z
        );
    }

    void OnRenderObject()
    {
        if (shouldRestorePosition)
        {
            shouldRestorePosition = false;
            transform.position = actualPosition;
        }
    }
}
