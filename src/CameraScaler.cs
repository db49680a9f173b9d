/*
 * Pins this object to the main camera's view, moving and scaling it with the orthographic size so
 * it holds its place on screen as the camera zooms.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour
{
    float xOffset;
    float yOffset;

    void Start()
    {
        // Offsets are stored per unit of size, taking size 3 as the base. For example, x 1.5
        // becomes 0.5, so size 6 places it at x 3.
        xOffset = transform.localPosition.x / 3;
        yOffset = transform.localPosition.y / 3;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector2(xOffset * Camera.main.orthographicSize, yOffset * Camera.main.orthographicSize);
        transform.localScale = new Vector3((Camera.main.orthographicSize / 3) * 0.6f, (Camera.main.orthographicSize / 3) * 0.6f, 1);
    }
}
