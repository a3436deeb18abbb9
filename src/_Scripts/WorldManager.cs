/*
 * Keeps the world around the player's truck during a drive. SetWorld gathers every RoadBlock in
 * the scene, finds the truck's block and makes MaxNPCs traffic spawn attempts. Update then keeps
 * GameData.curBlock on the nearest block and adds one car per SpawnInterval while below the cap.
 * ClearWorld hands the tracked NPCs back to SpawnManager and clears the current block. ActiveNPCs
 * is the shared list that spawning, occupancy checks and despawning all use.
 */
using UnityEngine;
using System.Collections.Generic;

// Readies the road blocks for a drive, keeps traffic around the truck and follows the truck from block to block.
public class WorldManager : MonoBehaviour {
    public static WorldManager instance;
    public int MaxNPCs = 8;
    public float SpawnInterval = 1f;
    public float MinSpawnDistance = 40f;
    public float MaxSpawnDistance = 180f;
    public List<RoadBlock> RoadBlocks = new List<RoadBlock>();
    public List<NPC> ActiveNPCs = new List<NPC>();
    bool worldSet;
    float spawnTimer;

    void Awake () {
        // The first WorldManager stays the instance, and later ones are not registered.
        if (instance != null) return;
        instance = this;
    }

    public void SetWorld () {
        ClearWorld();
        RoadBlocks = new List<RoadBlock>(FindObjectsOfType<RoadBlock>());
        worldSet = true;
        // The truck's block must be known before spawning, because SpawnTraffic returns without
        // GameData.curBlock.
        FollowTruck();
        // Each call may spawn nothing when no node fits, so fewer than MaxNPCs cars can result.
        for (int i = 0; i < MaxNPCs; i++) SpawnTraffic();
    }

    public void ClearWorld () {
        worldSet = false;
        // The loop runs over a copy because DespawnNPC removes entries from ActiveNPCs.
        foreach (NPC npc in new List<NPC>(ActiveNPCs)) DespawnNPC(npc);
        ActiveNPCs.Clear();
        GameData.instance.UpdateCurBlock(null);
    }

    void Update () {
        if (!worldSet || !GameData.instance.curPlayer) return;
        FollowTruck();
        spawnTimer += Time.deltaTime;
        if (spawnTimer >= SpawnInterval) {
            spawnTimer = 0;
            // The timer resets even at the cap, so a freed slot waits for the next interval.
            if (ActiveNPCs.Count < MaxNPCs) SpawnTraffic();
        }
    }

    // The truck is in the block whose pivot is nearest (blocks lie on a grid)
    void FollowTruck () {
        Player player = GameData.instance.curPlayer;
        if (!player) return;
        RoadBlock nearest = null;
        float best = 0;
        foreach (RoadBlock block in RoadBlocks) {
            if (!block) continue;
            // Pivot is used when set, and the distance is squared and horizontal only (x and z),
            // so height does not count. On a tie, the earlier block in the list wins.
            Vector3 d = player.transform.position - (block.Pivot ? block.Pivot.position : block.transform.position);
            float dist = d.x * d.x + d.z * d.z;
            if (nearest == null || dist < best) { nearest = block; best = dist; }
        }
        // GameData, and through it the GPS, is told only when the block changes.
        if (nearest != null && nearest != GameData.instance.curBlock) GameData.instance.UpdateCurBlock(nearest);
    }

    // One car on a free node of the truck's block or a neighbour, out of the truck's way but within its reach
    void SpawnTraffic () {
        RoadBlock curBlock = GameData.instance.curBlock;
        if (!curBlock || !SpawnManager.instance || SpawnManager.instance.NPCs.Count == 0) return;
        Vector3 truck = GameData.instance.curPlayer.transform.position;
        // Candidates come from the current block and its directly connected blocks.
        List<RoadBlock> blocks = new List<RoadBlock>(curBlock.RoadBlockConnections);
        blocks.Add(curBlock);
        List<Node> nodes = new List<Node>();
        List<RoadBlock> nodeBlocks = new List<RoadBlock>();
        foreach (RoadBlock block in blocks) {
            if (!block || !block.myNodeNetwork) continue;
            foreach (Node node in block.myNodeNetwork.Nodes) {
                float dist = (node.transform.position - truck).magnitude;
                // This uses full 3D distance, between 40 and 180 units with the defaults, and
                // skips any node a tracked car is driving from or to.
                if (dist >= MinSpawnDistance && dist <= MaxSpawnDistance && !Occupied(node)) {
                    nodes.Add(node);
                    // nodeBlocks runs parallel to nodes, so the chosen node's own block supplies
                    // the car's speed.
                    nodeBlocks.Add(block);
                }
            }
        }
        if (nodes.Count == 0) return;
        int index = Random.Range(0, nodes.Count);
        GameObject car = SpawnManager.instance.SpawnNPC();
        car.SetActive(true);
        NPC npc = car.GetComponent<NPC>();
        ActiveNPCs.Add(npc);
        npc.SetNode(nodes[index], nodeBlocks[index].NPCSpeed);
    }

    bool Occupied (Node node) {
        foreach (NPC npc in ActiveNPCs)
            if (npc && (npc.fromPoint == node || npc.toPoint == node)) return true;
        return false;
    }

    public void DespawnNPC (NPC npc) {
        ActiveNPCs.Remove(npc);
        if (npc && SpawnManager.instance) SpawnManager.instance.DespawnNPC(npc.gameObject);
    }

    public void CheckRemove (NPC npc) {
        // This only stops tracking the car, and unlike DespawnNPC it does not hand the car back to
        // SpawnManager.
        ActiveNPCs.Remove(npc);
    }
}
