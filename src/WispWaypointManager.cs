/*
 * Runs the tutorial waypoints one at a time. Awake collects each direct child that carries a
 * WispWaypoint, subscribes to its end event, hides them all, then shows the first one still
 * Untriggered and sends the wisp to its start. Each completed waypoint raises its event, which
 * repeats that search, and once none remain nothing more is activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class WispWaypointManager : MonoBehaviour
{
    private List<WispWaypoint> waypoints;

    private void Awake()
	{
        FindWaypoints();
        DisableAllWaypoints();
        ActivateNextWaypoint();
    }

    private void FindWaypoints()
    {
        waypoints = new List<WispWaypoint>();

        foreach (Transform child in transform)
        {
            WispWaypoint wispWaypoint = child.GetComponent<WispWaypoint>();
            if (wispWaypoint != null)
            {
                waypoints.Add(wispWaypoint);
                wispWaypoint.OnEndTriggered += ActivateNextWaypoint;
            }
        }
    }

    private void DisableAllWaypoints()
    {
        foreach (WispWaypoint waypoint in waypoints) waypoint.gameObject.SetActive(false);
    }

    private void ActivateNextWaypoint()
    {
        // Scans from the first child each time, so steps follow hierarchy order; completed
        // waypoints are skipped because of their state.
        foreach (WispWaypoint waypoint in waypoints)
        {
            if (waypoint.State == TutorialWispWaypointState.Untriggered)
            {
                // Activated first, so a waypoint that has not woken yet reads its start position in
                // Awake before the wisp is sent there.
                waypoint.gameObject.SetActive(true);
                waypoint.WispMoveToStartPosition();
                return;
            }
        }
    }
}
