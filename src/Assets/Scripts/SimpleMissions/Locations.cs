/*
 * Trigger volume for a mission point. It forces its box collider into trigger mode and waits two
 * seconds after Awake before it reacts. After that, it raises OnTrigger when an object on layer 10
 * or 24 enters. Missions subscribes to this event to step through its waypoints.
 */
using UnityEngine;
using System;

namespace WelbeVel.SimpleMissions
{
    [Serializable]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(MeshRenderer))]
    public class Locations : MonoBehaviour
    {
        public Transform Point;

        BoxCollider collider;
        MeshFilter meshFilter;
        MeshRenderer MeshRenderer;


        bool isEnabled;

        public event Action OnTrigger;

        void Awake()
        {
            Point = transform;
            collider = GetComponent<BoxCollider>();
            collider.isTrigger = true;
            if (gameObject.name == "End")
            {
                MeshData meshdata = new MeshData();
                meshFilter = meshdata.GetMeshFilter;
                MeshRenderer = meshdata.GetMeshRenderer;
            }
            // Triggers are ignored until DelayedEnabled runs two seconds later, so contacts in the
            // opening moments do not count.
            Invoke("DelayedEnabled", 2f);

        }

        void DelayedEnabled()
        {
            isEnabled = true;
            Debug.Log(this + "isEnabled " + isEnabled);
        }

        void OnTriggerEnter(Collider other)
        {
            if (isEnabled == false)
            {
                return;
            }
            Debug.Log("Layer : " + other.gameObject.layer);

            int layer = other.gameObject.layer;

            if (layer.Equals(10) || layer.Equals(24))
            {
                Debug.Log("You've reached your Destination");
                // Cleared before the event is raised, so a second overlapping collider cannot fire
                // OnTrigger again; nothing in this class sets it back to true.
                isEnabled = false;
                TriggerOccured();
                
            }
        }

        void TriggerOccured()
        {
            if (OnTrigger != null)
            {
                OnTrigger();
            }
        }
    }
}
