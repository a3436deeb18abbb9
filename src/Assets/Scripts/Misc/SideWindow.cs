/*
 * Slides a panel horizontally between the anchored x values min and max, either by touch drag or
 * by coroutines moving it moveSpeed units per second. isOpened records whether the panel sits at
 * max, and hint is rotated to 0 degrees when opened and 180 when closed.
 */
using UnityEngine;
using System.Collections;

public class SideWindow : MonoBehaviour {
	public float min;
	public float max;
	public float current;
	public RectTransform myParent;
	public RectTransform hint;
	Touch myTouch;
	public bool isOpened;
	public float moveSpeed;

	float start, end;

	public void Dragging () {
		
		if (Input.touchCount == 1) {
			myTouch = Input.GetTouch (0);
			// The expression reduces to current plus the touch's x delta, so a 12-pixel move to
			// the right adds 12.
			current = current - (( myTouch.position.x - myTouch.deltaPosition.x) - myTouch.position.x);
			Mathf.Clamp (current, min, max);
			myParent.anchoredPosition = new Vector2 (Mathf.Clamp (current, min, max), 0);
		}
		Mathf.Clamp (current, min, max);
	}

	public void startDrag() {
		current = myParent.anchoredPosition.x;
		start = current;
	}

	public void endDrag() {
		end = current;

		// The large multiplier pushes any nonzero drag past the limits, so a rightward drag snaps
		// the panel fully to max and a leftward drag fully to min.
		float amt = end - start;
		amt *= 99999f;
		myParent.anchoredPosition = new Vector2 (Mathf.Clamp (amt, min, max), 0);
		isOpened = myParent.anchoredPosition.x == max;
	}

	public void AutoOpen() {
		if(gameObject.activeInHierarchy)
			StartCoroutine ("doOpen");
	}

	public void AutoClose() {

		if(gameObject.activeInHierarchy)
			StartCoroutine ("doClose");
		
	}

	public void WindowClick() {
		if (isOpened) {
			
			if(gameObject.activeInHierarchy)
				StartCoroutine ("doClose");
		}
		else {
			
			if(gameObject.activeInHierarchy)
				StartCoroutine ("doOpen");
		}
	}

	IEnumerator doOpen () {
		
		// The loop also ends at once when isOpened is already true, so opening an open window only
		// resets the hint.
		while (myParent.anchoredPosition.x < max && !isOpened) {
			
			float newX = myParent.anchoredPosition.x + moveSpeed * Time.deltaTime;
			myParent.anchoredPosition = new Vector2 (Mathf.Clamp (newX, min, max), 0);
			
			yield return 1;
		}
		hint.eulerAngles = new Vector3(0, 0, 0);
		isOpened = true;
		yield return null;
	}

	IEnumerator doClose () {
		while (myParent.anchoredPosition.x > min && isOpened) {
			
			float newX = myParent.anchoredPosition.x - moveSpeed * Time.deltaTime;
			myParent.anchoredPosition = new Vector2 (Mathf.Clamp (newX, min, max), 0);
			
			yield return 1;
		}
		hint.eulerAngles = new Vector3(0, 0, 180);
		isOpened = false;
		yield return null;
	}
}
