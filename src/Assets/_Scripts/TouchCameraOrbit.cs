/*
 * Rotates the object from single-finger drags: horizontal drags add to a yaw speed that keeps
 * spinning and slows down after release, and vertical drags pitch it directly. Touches in the
 * bottom fifth and top eleventh of the screen are ignored, and the pitch is held between 20 and 88
 * degrees.
 */
using UnityEngine;

public class TouchCameraOrbit : MonoBehaviour
{
    /// <summary>
    /// The current yaw speed in degrees per frame; Update scales it by 0.9 each frame, which gives
    /// the slowing spin.
    /// </summary>
    private float h = 0.0f;
    private float v = 0.0f;

    public float horizontalSpeed = 1.0f;
    public float verticalSpeed = 1.0f;
    /// <summary>
    /// The largest touch movement per frame, in pixels, counted on each axis.
    /// </summary>
    public int MaxSMoveSpeed = 4;
    private float scaledHorizontalSpeed;
    private Vector3 delta = Vector3.zero;

    private Vector3 lastPos = Vector3.zero;
    private float lastVerticalSign = -1.0f;

    void OnEnable()
    {
        // Scales the yaw speed by screen width relative to 1200 pixels: with horizontalSpeed 1, a
        // 600-pixel screen gives 0.5, and a 2400-pixel screen would give 2, which is clamped to 1.
        var newratio = (1200f / Screen.width);

        scaledHorizontalSpeed = Mathf.Clamp(horizontalSpeed / newratio, 0.25f, 1f);
    }

    void Update()
    {
        float heighttop = (Screen.height / 5f);
        h *= 0.9f;
        // Yaw turns around the world up axis, so the spin does not tilt with the current pitch.
        transform.Rotate(0, h, 0, Space.World);

        if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0);
            if (t.position.y < heighttop)
            {
                //DO NOTHING DONT REGISTER TOUCH
            }
            else if (t.position.y > Screen.height - (Screen.height / 11))
            {
                //back button, do nothing.
            }
            else
            {
                if (t.phase == TouchPhase.Moved)
                {
                    delta = t.deltaPosition;

                    if (delta.y > MaxSMoveSpeed)
                    {
                        delta.y = MaxSMoveSpeed;
                    }

                    if (delta.y < -MaxSMoveSpeed)
                    {
                        delta.y = -MaxSMoveSpeed;
                    }

                    if (delta.x > MaxSMoveSpeed)
                    {
                        delta.x = MaxSMoveSpeed;
                    }

                    if (delta.x < -MaxSMoveSpeed)
                    {
                        delta.x = -MaxSMoveSpeed;
                    }


                    // Only the sign of the horizontal movement counts: at 60 frames per second
                    // with a scaled speed of 0.5, each moving frame adds about 0.83 degrees per
                    // frame to h.
                    h = h + (scaledHorizontalSpeed * (Time.deltaTime * 100 * (delta.x == 0 ? 0 : Mathf.Sign(delta.x))));
                    v = verticalSpeed * delta.y;
                    // Pitch has no inertia; it turns in local space by the clamped vertical
                    // movement times verticalSpeed.
                    transform.Rotate(-v, 0, 0);

                    lastVerticalSign = Mathf.Sign(delta.y);
                }
            }
        }

        // Setting eulerAngles here also resets roll to 0 while holding the pitch inside 20 to 88
        // degrees.
        if (transform.eulerAngles.x < 20)
        {
            transform.eulerAngles = new Vector3(20, transform.rotation.eulerAngles.y, 0);
        }

        if (transform.eulerAngles.x > 88)
        {
            transform.eulerAngles = new Vector3(88, transform.rotation.eulerAngles.y, 0);
        }


    }
}
