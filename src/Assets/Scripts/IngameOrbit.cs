/*
 * Lets a UI drag rotate the truck camera's yaw while MayOrbit allows it. When the drag ends, it
 * waits timeTillReset seconds and then eases the yaw back to zero. A new drag sets dragging, which
 * stops the easing coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class IngameOrbit : MonoBehaviour, IDragHandler, IEndDragHandler
{
	//Setup, input related variables
	public TruckControls.CarCameras target; // Select the object through editor
	public float power;
	public float timeTillReset;
	bool dragging = false;

	public void OnDrag(PointerEventData data){
		dragging = true;

		if(target.MayOrbit)
		{
			Vector2 vel = data.delta;
			// Horizontal pointer movement times power becomes degrees of yaw, wrapped back into
			// one turn.
			target.yawAngle += vel.x*power;

			if (target.yawAngle >= 360.0f) {
				target.yawAngle-=360.0f;
			}

			if (target.yawAngle <= 0.0f) {
				target.yawAngle += 360.0f;
			}
		}
	}

	public void OnEndDrag(PointerEventData data){
		if(!target.MayOrbit)
			return;

		Debug.Log("END DRAG WAS CALLED");

		dragging = false;
		StartCoroutine("toZero");
	}

	IEnumerator toZero(){
		yield return new WaitForSeconds(timeTillReset);
		float start = Time.time;
		while(target.yawAngle != 0.0f && !dragging && target.MayOrbit){
			Debug.Log("turning to zero");
			// Eases toward whichever of 0 or 360 is nearer, with the blend reaching 1 after a
			// second. The % 360 turns arriving at 360 into 0, which ends the loop.
			target.yawAngle = Mathf.Lerp (target.yawAngle,target.yawAngle > 180.0f ? 360.0f : 0.0f, Time.time - start) % 360.0f;
			yield return 0;
		}
		yield return null;
	}

}
