/*
 * Drives one traffic car along a graph of Nodes. SetNode places it on a start node; UpdatePoint
 * then keeps choosing a connected node as the next target, and MoveNPC moves and turns the car
 * toward it each frame. FixedUpdate sets curSpeed: forward raycasts stop the car, and brakeCurve
 * shapes accelerating, braking and slowing for turns. A collision with a truck or other traffic
 * hands the car to physics and leaves it waiting to despawn, and cars too far from the player are
 * passed to WorldManager to despawn.
 */
using UnityEngine;
using WelbeVel.Traffic.Lights.Impl;
using System.Collections.Generic;

public class NPC : MonoBehaviour {
    int updateCounter = 0;
    public Node fromPoint;
    public Node toPoint;
    protected Vector3 startPos = Vector3.zero;
    protected Vector3 endPos = Vector3.zero;
    protected float startTime = 0;
    protected float journeyLength;
    protected float fracJourney;
    Quaternion targetRotation;
    bool completed = false;
    float rotateSpeed = 3f;
    public float MoveSpeed = 1.5f;
    public LayerMask RayCastLayers;
    float moveStart;
    float curSpeed;
	float accelerationRate = 1.5f;
	bool canMove = true;
    public AnimationCurve brakeCurve;
	public bool visible = true;
	bool hadAccident = false;
	float slowDownSpeed;
	float slowDownDifference;
	float slowDownStart;
    public List<Transform> Wheels = new List<Transform>();
	public Rigidbody myRigidBody;
    
    /// <summary>
    /// Resets the car for reuse at a node: kinematic, facing its first connection, full speed,
    /// accident cleared. A speed of 0 or less keeps the current MoveSpeed.
    /// </summary>
    public void SetNode(Node node, float speed){
        if (!myRigidBody)
        {
            myRigidBody = GetComponent<Rigidbody>();
        }
        myRigidBody.isKinematic = true;
        myRigidBody.useGravity = false;
        
        gameObject.transform.position = node.transform.position;
        if (node.NodeConnections.Count > 0)
        {
            gameObject.transform.rotation = Quaternion.LookRotation(node.NodeConnections[0].transform.position - this.transform.position);
        }
        canMove = true;
		
        if(speed > 0){
            MoveSpeed = speed;
        }
		curSpeed = MoveSpeed;
		slowDownSpeed = curSpeed;
		hadAccident = false;
        UpdatePoint(node);
    }
    
	void FixedUpdate(){
		if(Application.isEditor){
			Debug.DrawRay(transform.position + new Vector3(0,1,0), transform.forward * 16, Color.green);
			Debug.DrawRay(transform.position + new Vector3(0,1,0), Quaternion.AngleAxis(25,transform.up) * transform.forward * 7, Color.green);
			Debug.DrawRay(transform.position + new Vector3(0,1,0), Quaternion.AngleAxis(-25,transform.up) * transform.forward * 7, Color.green);
        }
	    // Rays start 1 unit up: 16 units straight ahead and 7 units at 25 degrees to each side.
	    // Any hit on RayCastLayers stops the car.
	    if(Physics.Raycast(transform.position + new Vector3(0,1,0), transform.forward, 16, RayCastLayers) ||
			Physics.Raycast(transform.position + new Vector3(0,1,0), Quaternion.AngleAxis(25,transform.up) * transform.forward, 7, RayCastLayers) ||
			Physics.Raycast(transform.position + new Vector3(0,1,0), Quaternion.AngleAxis(-25,transform.up) * transform.forward, 7, RayCastLayers)){
            SwitchCanMove(false);
        }else{
            SwitchCanMove(true);
        }
        
        // Ramps up along brakeCurve over accelerationRate seconds from moveStart; otherwise eases
        // toward slowDownSpeed, and with a curve running from 0 to 1 that formula starts at the
        // speed held when the target was set and ends at slowDownSpeed.
        if(canMove && curSpeed < MoveSpeed){
            float t = Mathf.Clamp01((Time.time - moveStart) / accelerationRate);
            curSpeed = Mathf.Clamp(MoveSpeed * brakeCurve.Evaluate(t), 0.0f, MoveSpeed);
        }else if(slowDownSpeed != curSpeed){
			float t = Mathf.Clamp01((Time.time - slowDownStart) / accelerationRate);
            curSpeed = Mathf.Clamp(slowDownSpeed - slowDownDifference * (1-brakeCurve.Evaluate(t)), 0.0f, MoveSpeed);
		}
		
		
        // When blocked this overrides the above and brakes from MoveSpeed down to 0 along the same
        // curve.
        if(!canMove && curSpeed > 0f){
            float t = Mathf.Clamp01((Time.time - moveStart) / accelerationRate);

            curSpeed = Mathf.Clamp(MoveSpeed * (1-brakeCurve.Evaluate(t)), 0.0f, MoveSpeed);
        }
        // Wheels turn at 500 degrees per second at full speed, scaled by curSpeed / MoveSpeed; the
        // MoveSpeed check keeps that from dividing by zero.
        if (!hadAccident && MoveSpeed > 0f)
        {
            float speed = 500 * (curSpeed / MoveSpeed);
            foreach (Transform wheel in Wheels)
            {
                wheel.transform.Rotate(Vector3.right * Time.deltaTime * speed);
            }
        }
    }
    
    void SwitchCanMove(bool state){
        // moveStart resets only on a real change, so ramps are timed from the moment the car was
        // blocked or freed.
        if(canMove != state){
            canMove = state;
            moveStart = Time.time;        
        }
    }
    
	// Update is called once per frame
	void Update () {
        UpdateMoveLogic();
	}
    
    public void UpdateMoveLogic()
    {
		if(hadAccident){
			// 2*2*50*50 is 100 squared: a crashed car despawns once the player is over 100 units
			// away or more than 10 units behind it along its facing.
			if ((GameData.instance.curPlayer.transform.position - gameObject.transform.position).sqrMagnitude > 2 * 2 * 50 * 50 
				|| Vector3.Dot(transform.TransformDirection(Vector3.forward),GameData.instance.curPlayer.transform.position-transform.position) < -10)
            {
                Despawn();
            }
            return;
        }
        
        // A fully stopped car skips movement until the road ahead clears.
        if (!canMove && curSpeed < 0.05f)
        {
            return;
        }

        //If we are at our destination, set a new end position (and a new start position)
        if (endPos == startPos)
        {
            // Both positions start at zero, so this fetches a first target until UpdatePoint sets
            // one.
            UpdatePoint();
        }
        else if (endPos != startPos)
        {
            MoveNPC();
        }
    }
	
	public void OnCollisionEnter(Collision other){
		if(hadAccident) { return; }
		
		// In the tutorial, Arcade or FreeRide any collision wrecks the car; otherwise only trucks
		// and other traffic do.
		if(GameData.instance.IsTutorial || GameData.instance.gameState == GameData.GameState.Arcade || GameData.instance.gameState == GameData.GameState.FreeRide){
			myRigidBody.isKinematic = false;
			myRigidBody.useGravity = true;
			
			hadAccident = true;
			
			return;
		}
		if((other.gameObject.tag == "TruckColliders" || other.gameObject.tag == "Truck" || (other.gameObject.tag == "Traffic" && other.gameObject != gameObject))){
			myRigidBody.isKinematic = false;
			myRigidBody.useGravity = true;
			
			hadAccident = true;
		}
    }
	
	public void OnTriggerEnter(Collider other){
	    if(hadAccident) { return; }
	    
		if (other.gameObject.name.Contains ("Truck") || (other.gameObject.tag == "TruckColliders" || other.gameObject.tag == "Truck" || (other.gameObject.tag == "Traffic" && other.gameObject != gameObject))) {
			myRigidBody.isKinematic = false;
			myRigidBody.useGravity = true;
			
			hadAccident = true;
		}	
	}
    
    void MoveNPC()
    {
        // Within 0.1 units of the target the next node is picked.
        transform.position = Vector3.MoveTowards(transform.position, endPos, curSpeed * Time.deltaTime);
		if((transform.position - endPos).sqrMagnitude < 0.1f*0.1f) {
			UpdatePoint();
		}
		
        if (transform.position != endPos)
        {
            targetRotation = Quaternion.LookRotation(endPos - transform.position);
            // Turning is a lerp with its step capped at 1, easing toward the target heading at 3
            // per second.
            float step = Mathf.Min(rotateSpeed * Time.deltaTime, 1.0f);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, step);
        }
    }
    
    public void UpdatePoint(Node _startPoint = null){
		//No begin and end .. just stop moving at that point (pretty unlikely to happen)
		if(_startPoint == null && toPoint == null) {
			return;
		}
		
		// Despawns beyond 200 units from the player before picking a node.
		if((GameData.instance.curPlayer.transform.position - gameObject.transform.position).sqrMagnitude > 200*200){
			Despawn();
			return;
		}
		
		//Find next node
		Node node = (_startPoint == null) ? toPoint : _startPoint;
		
		List<Node> connections = new List<Node>(node.NodeConnections);
        // The RoadBlock is looked up two parents above the node. A begin node of a connected block
        // within about 2.24 units (squared 5) continues the path; returning right away leaves
        // startPos and endPos on the reached node, so the next MoveNPC is already within 0.1 units
        // and calls UpdatePoint again from that begin node.
        if (node.NodeConnections.Count == 0)
        {
            //Check if not going to end point of road block
            RoadBlock block = node.transform.parent.parent.GetComponent<RoadBlock>();
            toPoint = null;
			if(block != null){
				foreach (RoadBlock connection in block.RoadBlockConnections)
                {
					foreach (Node beginNode in connection.myNodeNetwork.BeginNodes)
                    {
						if ((node.transform.position - beginNode.transform.position).sqrMagnitude < 5f)
                        {
							toPoint = beginNode;
							break;
						}
					}
					if(toPoint != null)	{ return; }
				}
			}
				
			if(toPoint == null){
                return;
			}
        }
        else
        {
            // Otherwise a random connection is the next node.
            toPoint = connections[Random.Range(0,connections.Count)];
        }
        
		fromPoint = node;
		
		if(toPoint == null){
			return;
		}
		//Set new start and end point
		startPos = fromPoint.transform.position;
		endPos = toPoint.transform.position;
		
		// Slowing for turns: amount is half per 25 degrees, so 10 degrees with MoveSpeed 1.5 gives
		// amount 0.2 and slowDownSpeed 1.2, and 50 degrees or more gives 0.
		float angle = Vector3.Angle(endPos - transform.position, transform.forward);
		float amount = (angle / 25) * 0.5f;
		
		slowDownSpeed = Mathf.Clamp(MoveSpeed - (amount*MoveSpeed), 0.0f, MoveSpeed);
		slowDownDifference = slowDownSpeed - curSpeed;
		slowDownStart = Time.time;
		
		// Segments longer than about 86.6 units (squared 7500) despawn the car.
		if((endPos - startPos).sqrMagnitude > 7500){
			Despawn();
		}
	}
	
	public void Despawn(){
        WorldManager.instance.DespawnNPC(this);
	}
    
    void OnDestroy(){
        WorldManager.instance.CheckRemove(this);
    }
}
