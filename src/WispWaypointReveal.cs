/*
 * Waypoint that, once its start trigger fires, waits out revealCooldown, then spawns revealObject
 * at revealPosition and plays revealMessages with input off.
 */
using UnityEngine;

public class WispWaypointReveal : WispWaypoint
{
    public GameObject revealObject;
    public Vector2 revealPosition;
    public Cooldown revealCooldown;
    public string[] revealMessages;

    private bool revealTriggered = false;
    private bool revealed = false;
    private Player player;

    private void Update()
	{
        // Reveals only while the step is unfinished; the revealed flag prevents a second spawn.
        if (State == TutorialWispWaypointState.Triggered && revealTriggered && !revealed)
        {
            revealCooldown.Update(1f);
            if (revealCooldown.IsComplete)
            {
                revealed = true;
                StartCoroutine(TriggerWisp(player, revealMessages));
                Instantiate(revealObject, revealPosition, Quaternion.identity);
            }
        }
    }

    protected override void OnStartTriggered(Player player)
    {
        if (!revealTriggered)
        {
            // Keeps the player so that Update can later turn its input off during the reveal
            // dialog.
            this.player = player;
            revealTriggered = true;
            revealCooldown.Trigger();
        }
    }
}
