/*
 * Despawns the NPC once its renderer leaves every camera's view.
 */
using UnityEngine;

public class NPCRemove : MonoBehaviour {
	public NPC myNPC;
	void OnBecameInvisible() {
        if(myNPC == null){
            myNPC = GetComponent<NPC>();
        }
		myNPC.Despawn();
	}
}
