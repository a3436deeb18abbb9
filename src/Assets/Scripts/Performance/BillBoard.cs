using UnityEngine;

public class BillBoard : MonoBehaviour 
{
	//Billboard script that turns the billboard towards the camera while visible.

	private bool rotate;
	private void FixedUpdate()
	{

		if (rotate && GameData.instance.GameStarted) {
			
			// Copies only the camera's yaw so the billboard stays upright. This is skipped while
			// offscreen or before the game starts.
			transform.eulerAngles = new Vector3(0f, GameManager.instance.mainCamera.transform.eulerAngles.y, 0f);
		}
	}

	private void OnBecameVisible () {
		rotate = true;
	}

	private void OnBecameInvisible () {
		rotate = false;
	}
}
