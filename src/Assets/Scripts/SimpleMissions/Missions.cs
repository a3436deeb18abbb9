/*
 * Runs one mission route. Waypoints are shown one at a time, and each Locations trigger moves on
 * to the next until the end point appears. The current destination is kept as GPSTarget, and each
 * change after Awake is announced through OnTargetChanged.
 */
using System;
using UnityEngine;

namespace WelbeVel.SimpleMissions
{
    [Serializable]
    public class Missions : MonoBehaviour
    {
        [SerializeField]
        public string Name;
        public Locations StartPoint;
        public Locations[] Waypoints;
        public Locations EndPoint;

        /// <summary>
        /// Position of the active waypoint; it only increases.
        /// </summary>
        int index = 0;

        public event Action OnTargetChanged;

        Transform gpsTarget;
        void Awake()
        {
            // All waypoints start hidden and subscribed; only the first is shown, and the end
            // point stays hidden until the last waypoint is reached.
            if (Waypoints != null && Waypoints.Length > 0)
            {
                foreach (Locations wpoint in Waypoints)
                {
                    wpoint.gameObject.SetActive(false);
                    wpoint.OnTrigger += OnTrigger;
                }
                Waypoints[0].gameObject.SetActive(true);
                SetTarget(Waypoints[0].transform);
                EndPoint.gameObject.SetActive(false);
            }
            // Without waypoints, the end point is the target from the start and keeps whatever
            // active state the scene gave it.
            if (Waypoints == null || Waypoints.Length <= 0)
            {
                SetTarget(EndPoint.transform);
            }
           
        }

        void OnDisable()
        {
            if (Waypoints != null && Waypoints.Length > 0)
            {
                foreach (Locations wpoint in Waypoints)
                {
                    wpoint.OnTrigger -= OnTrigger;
                }
            }
        }

        void OnTrigger()
        {
            Waypoints[index].gameObject.SetActive(false);
            index++;

            Debug.Log("Waypoint length : " + Waypoints.Length);
            Debug.Log("index : " + index);

            // With three waypoints, the third trigger leaves index at 3, past the last slot 2, so
            // the end point is activated instead.
            if (index <= Waypoints.Length - 1)
            {
                Waypoints[index].gameObject.SetActive(true);
                SetTarget(Waypoints[index].transform);
                TargetChanged();
            }
                if (index > Waypoints.Length - 1)
                {
                    EndPoint.gameObject.SetActive(true);
                    SetTarget(EndPoint.transform);
                    TargetChanged();
                }
        }

        void SetTarget(Transform target)
        {
            this.gpsTarget = target;
        }

        public Transform GPSTarget
        {
            get { return gpsTarget; }
        }

        public Transform GetStartPoint
        {
            get { return StartPoint.Point; }
        }

        public Locations GetEndPoint
        {
            get { return EndPoint; }
        }

        public bool HasWaypoints
        {
            get { return (Waypoints != null) && (Waypoints.Length > 0); }
        }

        void TargetChanged()
        {
            if (OnTargetChanged != null)
            {
                OnTargetChanged();
            }
        }
    }
}
