using UnityEngine;

namespace WelbeVel.SimpleMissions
{
public class ControlScript : MonoBehaviour {

	public Rigidbody PlayerRB;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
					PlayerRB.velocity = new Vector3(10, PlayerRB.velocity.y, PlayerRB.velocity.z );
		}

		if(Input.GetMouseButtonDown(1)) {
					PlayerRB.velocity = new Vector3(PlayerRB.velocity.x, PlayerRB.velocity.y, 10 );
		}
	}
}
}
