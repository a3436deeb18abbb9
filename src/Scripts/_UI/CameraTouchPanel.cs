/*
 * Spins the Targets around their Y axis from pointer drags on a UI panel. OnDrag adds the drag
 * delta, scaled by frame time and Multiplier, to force. Update decays force by Drag each frame and
 * applies force.x as degrees. Touch and release raise UnityEvents.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CameraTouchPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	
	Vector2 origin;
	bool isDragging = false;
	Vector2 force;

	public float Drag = 0.98f;
	public float Multiplier = 1;
	public GameObject[] Targets;

	public UnityEvent OnTouch;
	public UnityEvent OnRelease;
	
	public void OnDrag (PointerEventData eventData) {
		force += eventData.delta * Time.deltaTime * Multiplier;
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        origin = eventData.position;
        isDragging = true;
        
        if (OnTouch != null) {
            OnTouch.Invoke();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDragging = false;
        
        if (OnRelease != null) {
            OnRelease.Invoke();
        }
    }

	void Update () {
		
		// With Drag 0.98, a force of 10 becomes 9.8 and then 9.604, so the spin eases out.
		force *= Drag;
		
		foreach(GameObject target in Targets) {
			target.transform.Rotate(0, force.x, 0);
		}

	}
}
