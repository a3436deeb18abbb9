using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A two-finger pinch changes the orthographic size within minZoom and maxZoom, and holdLocation is
/// resized to the visible area.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    public Camera myCamera;
    public RectTransform holdLocation;
    private float curZoom;

    public float minZoom;
    public float maxZoom;
    public float zoomSpeed;

    void Start()
    {
        // Starts at maxZoom, the largest size and so the widest view.
        curZoom = maxZoom;
        myCamera.orthographicSize = curZoom;
        SetUISize();
    }

    void Update()
    {
        // If there are two touches on the device...
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Positive when the fingers close, which raises the size and zooms out.
            if (deltaMagnitudeDiff != 0) //If the fingers are moving
            {
                // Scaled by deltaTime so zoomSpeed doesn't depend on frame rate.
                curZoom = Mathf.Clamp(curZoom += deltaMagnitudeDiff * zoomSpeed * Time.deltaTime, minZoom, maxZoom);

                myCamera.orthographicSize = curZoom;
                SetUISize();
            }
        }
    }

    private void SetUISize()
    {
        // The orthographic size is half the view height: size 5 with aspect 1.6 gives 10 by 16.
        float newHeight = myCamera.orthographicSize * 2;
        float newWidth = newHeight * myCamera.aspect;

        holdLocation.sizeDelta = new Vector2(newWidth, newHeight);
    }
}
