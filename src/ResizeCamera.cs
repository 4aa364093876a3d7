/*
 * Sets the orthographic size so a 9:16 box fits the screen: at exactly 9:16 the size is 9.6, wider
 * screens get less and taller ones more.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ResizeCamera : MonoBehaviour
{
    private Camera camera;

    void Awake()
    {
        camera = GetComponent<Camera>();

        const float BoxWidthUnits = 9f;
        const float BoxHeightUnits = 16f;
        const float BoxAspectRatio = BoxWidthUnits / BoxHeightUnits;

        float screenAspectRatio = (float)Screen.width / Screen.height;
        camera.orthographicSize = BoxAspectRatio / screenAspectRatio * 9.6f;
    }
}
