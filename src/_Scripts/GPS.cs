/*
 * Plans and draws a navigation line for the player. CalcFastestRoute walks the RoadBlock
 * connection graph from GameData's start block to its end block, growing several candidate routes
 * at once, and stores the winning chain of blocks in fastestRoute. It then starts CalcNodeRoute,
 * which picks node lines inside the current block and hands them to UpdateLineRenderer. gpsEnabled
 * only turns true once UpdateLineRenderer has drawn, so CurBlockChanged and FixedUpdate do nothing
 * until a SetGPS call has finished a search. Coroutines are stopped and started by name, so a
 * running search is restarted rather than joined by a second one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeVel.Traffic.Lights.Impl;

public class GPS : MonoBehaviour {
	[System.Serializable]
	private class Route{
		public RoadBlock curBlock;
		public RoadBlock prevBlock;
		public List<RoadBlock> Seed = new List<RoadBlock>();
	}
	public static GPS instance;
	public bool gpsEnabled;
	/// <summary>
	/// Position of the player's block within fastestRoute; CalcNodeRoute aims at the block after
	/// it.
	/// </summary>
	private int curRoadBlockIndex;
	public LineRenderer lineRenderer;
	public List<RoadBlock> fastestRoute = new List<RoadBlock>();
	/// <summary>
	/// Line of the block the player just left; it is drawn before curLine so both show as one path.
	/// </summary>
	private NodeNetwork.Line lastLine;
	private NodeNetwork.Line curLine;
	/// <summary>
	/// Full line kept while curLine is cut short on the start or end block, so the next
	/// CalcNodeRoute can restore it before it becomes lastLine.
	/// </summary>
	private NodeNetwork.Line originalCurLine;
	private Node lastNode;
	private List<Route> possibleRoutes = new List<Route>();
	private List<Node> nodeRoute = new List<Node>();
	private bool testMode;
	
	public void Awake(){
		// A second GPS leaves instance pointing at the first and skips the setup below.
		if(instance != null){
			return;
		}
		instance = this;
		gpsEnabled = false;
		lineRenderer.gameObject.SetActive(false);
	}
	
	public void ResetGPS(){
		gpsEnabled = false;
		lineRenderer.gameObject.SetActive(false);
		lineRenderer.SetVertexCount(0);
	}
	
	void FixedUpdate(){
		if(!gpsEnabled){ return; }
		UpdateLineRenderer();
	}
	
	/// <summary>
	/// Leaving the planned route, other than onto the end block, triggers a full new search;
	/// staying on it only moves the index and recalculates the drawn lines.
	/// </summary>
	public void CurBlockChanged(){
		if (!gpsEnabled || GameData.instance.IsTutorial && TutorialManager.instance.GetTutState() < 5)
        {
            return;
        }
		if(!fastestRoute.Contains(GameData.instance.curBlock) && GameData.instance.curBlock != GameData.instance.endBlock){
			StopCoroutine("CalcFastestRoute");
			StartCoroutine("CalcFastestRoute");
			curRoadBlockIndex = 0;
		}else{
			curRoadBlockIndex = fastestRoute.IndexOf(GameData.instance.curBlock);
			StartCoroutine("CalcNodeRoute");
		}
	}
	
	public void SetGPS(){
		// Identical start and end blocks need no route, so the line stays hidden.
		if(GameData.instance.startBlock != GameData.instance.endBlock){
			StopCoroutine("CalcFastestRoute");
			StartCoroutine("CalcFastestRoute");
		}else{
			gpsEnabled = false;
			lineRenderer.gameObject.SetActive(false);
		}
	}
	
	void UpdateLineRenderer(){
		if(testMode){
			// Test drawing: one vertex per block pivot on the route, raised 5 units.
			int size = fastestRoute.Count;
			lineRenderer.SetVertexCount(size);
			int i = 0;
			foreach(RoadBlock block in fastestRoute){
				lineRenderer.SetPosition(i, block.Pivot.position + new Vector3(0,5.0f,0));
				i++;
			}
			lineRenderer.gameObject.SetActive(true);
		}else{
			if(curLine == null) { return; }
		
			int i = 0;
			int size = 0;
			
			// Vertex count is lastLine's nodes plus curLine's, drawn in that order and lifted 5
			// units above the road.
			if(lastLine != null){
				size += lastLine.Nodes.Count;
			}
			
			//Make sure the block that the line is in exists
			size += curLine.Nodes.Count;
			
			lineRenderer.SetVertexCount(size);
			
			if(lastLine != null){
				foreach(Node node in lastLine.Nodes){
					lineRenderer.SetPosition(i, node.transform.position + new Vector3(0,5.0f,0));
					i++;
				}
			}
			
			foreach(Node node in curLine.Nodes){
				lineRenderer.SetPosition(i, node.transform.position + new Vector3(0,5.0f,0));
				i++;
			}
			
			lineRenderer.gameObject.SetActive(true);
		}
		
		// Only here does gpsEnabled become true, which lets FixedUpdate redraw every physics step
		// and CurBlockChanged react.
		gpsEnabled = true;
	}
	
	IEnumerator CalcNodeRoute(){
		// Undo the cut made on a start or end block, so lastLine below holds the whole line of the
		// block just left.
		if(originalCurLine != null){
			curLine = originalCurLine;
			originalCurLine = null;
		}
		
		lastLine = curLine;
		
		//Find a node in current block
		Node bestNode = null;
		float closest = 0.0f;
		Transform player;
		if (GameData.instance.curPlayer == null)
        {
            player = (FindObjectOfType(typeof(Player)) as Player).transform;
            Debug.LogError("Couldn't find player, found it myself");
        }else{
            player = GameData.instance.curPlayer.transform;
        }
		// Pick the begin node of the current block nearest the player by squared distance; the
		// first node seeds the comparison.
		foreach(Node beginNode in GameData.instance.curBlock.myNodeNetwork.BeginNodes){
			if (!bestNode)
            {
				bestNode = beginNode;
				closest = (player.position - beginNode.transform.position).sqrMagnitude;
			}else{
                float dist = (player.position - beginNode.transform.position).sqrMagnitude;
				if(dist < closest){
					bestNode = beginNode;
					closest = dist;
				}
			}
		}
		
		//Find a line of the beginNode
		closest = 0.0f;
		// The block after the player's on the route; on the last block the clamp makes it the
		// current block itself. Among lines starting at bestNode, the one whose last node ends
		// nearest that block wins, with 0 serving as nothing chosen yet.
		RoadBlock nextBlock = fastestRoute[Mathf.Clamp(curRoadBlockIndex+1, 0, fastestRoute.Count-1)];
		foreach(NodeNetwork.Line line in GameData.instance.curBlock.myNodeNetwork.Lines){
			if(line.Nodes[0] == bestNode){
				float dist = (nextBlock.Pivot.position - line.Nodes[line.Nodes.Count-1].transform.position).sqrMagnitude;
				if(closest == 0.0f || dist < closest){
					curLine = line;
					closest = dist;
				}
			}
		}
		
		// On the start or end block the line is cut after the node nearest the target point, so
		// the drawn path stops there.
		if(GameData.instance.curBlock == GameData.instance.endBlock || GameData.instance.curBlock == GameData.instance.startBlock){
			RoadBlock curBlock = GameData.instance.curBlock == GameData.instance.endBlock ? GameData.instance.endBlock : GameData.instance.startBlock;
			Node closestNode = null;
			float dist = 0.0f;
			
			//Find the node closest to the endpoint (which is on the endBlock)
			//If in tutorial, navigate to drop off point
			Vector3 endPos = GameData.instance.IsTutorial ? TutorialManager.instance.CargoDropLocation.position : curBlock.myLocation.transform.position;
			foreach (Node node in curLine.Nodes) {
				if (closestNode) {
					if ((endPos - node.transform.position).sqrMagnitude >= dist) {
						continue;
					}
				}
				dist = (endPos - node.transform.position).sqrMagnitude;
				closestNode = node;
			}
			
			NodeNetwork.Line newCurLine = new NodeNetwork.Line();
			for(int i = 0; i < curLine.Nodes.Count; i++){
				newCurLine.Nodes.Add (curLine.Nodes[i]);
				if (curLine.Nodes[i] == closestNode) {
					break;
				}
			}
			originalCurLine = curLine;
			curLine = newCurLine;
		}
		
		if(lastLine != null && lastLine.Nodes.Count > 0) {
			//Very ugly but will work .. most of the times. Basically checks if the 
			//next block is the same as the current block, if so it reverses the lines
			if(( lastLine.Nodes[0].transform.position - curLine.Nodes[0].transform.position).sqrMagnitude < 30*30){
				NodeNetwork.Line l = new NodeNetwork.Line();
				l.Nodes = new List<Node>(lastLine.Nodes);
				l.Nodes.Reverse();
				lastLine = l;
			}
		}
		
		UpdateLineRenderer();
		
		// All work is done in the first frame; the yield only makes this runnable as a coroutine.
		yield return null;
	}
	
	IEnumerator CalcFastestRoute(){
		RoadBlock startBlock = GameData.instance.startBlock;
		RoadBlock endBlock = GameData.instance.endBlock;
		
		// Shows the calculating indicator; each ending of the search below hides it again.
		GPSMap.instance.CalculatingGPS.SetActive(true);
		
		// Until a route is found fastestRoute holds only the start block, which is what remains
		// when the search gives up.
		fastestRoute.Clear();
		fastestRoute.Add(startBlock);
		possibleRoutes.Clear();
		
		RoadBlock curBlock = startBlock;
		Vector2 targetIndex = GetIndex(endBlock);
		
		//Nice little debug thing for when it cuases problems
		if(Application.isEditor){
			Debug.Log("------------Calculating new route with:---------------------");
			Debug.Log(startBlock.gameObject.name);
			Debug.Log(endBlock.gameObject.name);
		}
		
		Route newRoute = new Route();
		newRoute.curBlock = curBlock;
		newRoute.Seed.Add (curBlock);
		possibleRoutes.Add(newRoute);
		
		bool doBreak = false;
		Vector2 curIndex = GetIndex(curBlock);
		// Offset from target to start in grid cells; it stays fixed for the whole search and sets
		// which direction along each axis counts as progress.
		Vector2 dif = curIndex - targetIndex;
		while(!doBreak){
			for(int i = 0; i < possibleRoutes.Count; i++){
				//Find the closest blocks, on possibility they are all the same distance apart
				List<RoadBlock> closestBlocks = new List<RoadBlock>();
				int bestValue = 99;
				
				// Each pass moves every route one block; its connections are scored and only the
				// best-scoring ones not already on the route are kept.
				foreach(RoadBlock connection in possibleRoutes[i].curBlock.RoadBlockConnections){
					//First check if the connection isn't the endBlock
					if(connection == endBlock){
						// The first route in list order that touches the end block becomes the
						// result.
						possibleRoutes[i].Seed.Add(connection);
						fastestRoute = possibleRoutes[i].Seed;
						Debug.Log("Fasest route here!");
						
						possibleRoutes.Clear();
						GPSMap.instance.CalculatingGPS.SetActive(false);
						doBreak = true;
						break;
					}
					//Can't go back on themselves
					if(connection == possibleRoutes[i].prevBlock){
						continue;
					}
					
					Vector2 cIndex = GetIndex(connection);
					// curDif works out to the start cell minus the connection's cell, and value is
					// its progress toward the target. Example: start (0,0), target (3,1) gives dif
					// (-3,-1); a connection at (1,0) scores 1 and one at (-1,0) scores -1, so the
					// step toward the target wins.
					Vector2 curDif = dif - (cIndex - targetIndex);
					
					int value = Mathf.RoundToInt(curDif.x * Mathf.Sign(dif.x) + curDif.y * Mathf.Sign(dif.y));
					
					// 99 marks that no candidate is kept yet; a higher score replaces the kept
					// list and an equal one joins it.
					if(bestValue == 99 || value > bestValue){
						if(!closestBlocks.Contains(connection) && !possibleRoutes[i].Seed.Contains(connection)){
							closestBlocks.Clear();
							closestBlocks.Add(connection);
							bestValue = value;
							continue;
						}
					}

					if(value == bestValue && !possibleRoutes[i].Seed.Contains(connection)){
						closestBlocks.Add(connection);
					}
				}
				
				//If a new route was found, break to exit from loop
				if(doBreak) { break; }
				
				// One winner extends the route; none means a dead end, so the route is removed and
				// i stepped back to avoid skipping the next one.
				if(closestBlocks.Count == 1){
					possibleRoutes[i].prevBlock = possibleRoutes[i].curBlock;
					possibleRoutes[i].curBlock = closestBlocks[0];
					possibleRoutes[i].Seed.Add(closestBlocks[0]);
				}else if(closestBlocks.Count == 0){
					//A dead end, this route can't go on
					possibleRoutes.RemoveAt(i);
					i--;
				}else{
					bool doSuperBreak = false;
					
					// Several equal winners fork the route: each but the last gets a copy of Seed
					// appended to possibleRoutes, and the last reuses the original route.
					for(int j = 0; j < closestBlocks.Count; j++){
						Route curRoute;
						if(j == closestBlocks.Count-1){
							curRoute = possibleRoutes[i];
						}else{
							curRoute = new Route();
							curRoute.Seed = new List<RoadBlock>(possibleRoutes[i].Seed);
							curRoute.curBlock = possibleRoutes[i].curBlock;
							
							possibleRoutes.Add(curRoute);
						}
						
						curRoute.prevBlock = curRoute.curBlock;
						curRoute.curBlock = closestBlocks[j];
						curRoute.Seed.Add(closestBlocks[j]);
					}
					
					if(doSuperBreak) { break; }
				}
				
				//Break out of loop when we have more than 400 possibilities
				if(possibleRoutes.Count > 400){
					Debug.LogError("Possible routes exceeds 400, aborting");
					GPSMap.instance.CalculatingGPS.SetActive(false);
					doBreak = true;
					break;
				}
			}
			//No route can go on, give up
			if(possibleRoutes.Count == 0 && !doBreak){
				GPSMap.instance.CalculatingGPS.SetActive(false);
				doBreak = true;
			}
			// One pass per 0.1 seconds spreads the search over frames.
			yield return new WaitForSeconds(0.1f);
		}
		// CalcNodeRoute runs whether or not a route was found.
		StartCoroutine("CalcNodeRoute");
		yield return null;
	}
	
	/// <summary>
	/// Grid cell of a block: its pivot's x and z divided by 200, so a pivot at (400, 0, -200) maps
	/// to (2, -1).
	/// </summary>
	Vector2 GetIndex(RoadBlock block){
		return new Vector2(block.Pivot.position.x / 200, block.Pivot.position.z / 200);
	}
}
