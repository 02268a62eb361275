using UnityEngine;

public class WispWaypointTrigger : MonoBehaviour
{
    /// <summary>
    /// While null, entries are ignored; it is invoked on each player collider entry.
    /// </summary>
    public WispWaypointTriggerEventHandler OnTriggered { get; set; }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Dispara si hi ha un handler assignat i entra qualsevol personatge jugador
        if (OnTriggered != null && Player.IsMyCollider(collision, null))
        {
            OnTriggered(collision.GetComponent<Player>());
        }
    }

    /// <summary>
    /// Activa o desactiva el GameObject d'aquest waypoint.
    /// </summary>
    public void SetActive(bool active = true)
    {
        // Deactivating stops OnTriggerEnter2D callbacks, and the assigned handler is kept for
        // reactivation.
        gameObject.SetActive(active);
    }
}
