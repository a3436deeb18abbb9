/*
 * Resizes a UI element in proportion to the camera's orthographic size. Start records the
 * element's design size, and Update rescales it only when the camera size changes. The height and
 * width both use the orthographic size, so the aspect ratio does not affect the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectableButton : UIBehaviour
{
    public Camera myCamera;
    public Vector2 scalingFactor;
    private Vector2 normSize;
    private RectTransform myRect;
    private float lastCameraSize;

    void Start()
    {
        myRect = GetComponent<RectTransform>();
        normSize = new Vector2(myRect.sizeDelta.x, myRect.sizeDelta.y);
        ScaleOnCamera();
    }

    public void ScaleOnCamera()
    {
        lastCameraSize = myCamera.orthographicSize;
        Debug.Log(myCamera.aspect);
        float height = myCamera.orthographicSize * 2;
        float width = myCamera.orthographicSize * 2;

        // An orthographic size of 100 gives 200 * 0.005 = 1, which keeps the design size times
        // scalingFactor.
        height = normSize.y * ((height * 0.005f) * scalingFactor.y);
        width = normSize.x * ((width * 0.005f) * scalingFactor.x);

        myRect.sizeDelta = new Vector2(width, height);
    }

    public virtual void Update()
    {
        // This check avoids rescaling every frame; the element rescales only after a zoom has
        // changed the camera size.
        if (myCamera.orthographicSize != lastCameraSize)
        {
            ScaleOnCamera();
        }

    }
}
