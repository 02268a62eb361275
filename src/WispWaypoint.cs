/*
 * One tutorial step gated by two child trigger zones: entering StartTrigger plays dialog and then
 * the step's wisp animation, and entering EndTrigger finishes the step. State only moves forward,
 * from Untriggered to Triggered to Complete, and each handler checks the state, so repeated hits
 * are ignored. Awake needs the children StartTrigger, EndTrigger and StartPosition, and it hides
 * the end trigger until the start fires. Subclasses hook OnStartTriggered, and OnEndTriggered
 * tells the owner that the step is done.
 */
using System.Collections;
using UnityEngine;

public class WispWaypoint : MonoBehaviour
{
    public WispWaypointEventHandler OnEndTriggered { get; set; }

    public TutorialWispWaypointState State { get; private set; }

    public WispAnimation wispAnimation;
    public string[] dialogMessages;
    private WispWaypointTrigger startTrigger;
    private WispWaypointTrigger endTrigger;
    private Vector2 startPosition;

    /// <summary>
    /// Runs after the dialog coroutine has begun and the triggers have swapped, so player input is
    /// already off; the base version does nothing.
    /// </summary>
    protected virtual void OnStartTriggered(Player player) { }

    //methods
    protected virtual void Awake()
    {
        startTrigger = transform.Find("StartTrigger").GetComponent<WispWaypointTrigger>();
        endTrigger = transform.Find("EndTrigger").GetComponent<WispWaypointTrigger>();

        startPosition = transform.Find("StartPosition").position;

        startTrigger.OnTriggered += StartTriggered;
        endTrigger.OnTriggered += EndTriggered;
        // Hidden until the start fires, so the step cannot be finished before it has begun.
        endTrigger.SetActive(false);
    }

    public void WispMoveToStartPosition()
    {
        Wisp.Instance.SetTargetPosition(startPosition);
    }

    private void StartTriggered(Player player)
    {
        if (State == TutorialWispWaypointState.Untriggered)
        {
            State = TutorialWispWaypointState.Triggered;
            StartCoroutine(TriggerWisp(player, dialogMessages));
            startTrigger.SetActive(false);
            endTrigger.SetActive(true);
            OnStartTriggered(player);
        }
    }

    private void EndTriggered(Player player)
    {
        if (State == TutorialWispWaypointState.Triggered)
        {
            State = TutorialWispWaypointState.Complete;
            // Completing the step disables the whole waypoint object, triggers included; the
            // subscriber to OnEndTriggered then picks the next step.
            transform.gameObject.SetActive(false);
            Wisp.Instance.TriggerAnimation(WispAnimation.Stop);
            if (OnEndTriggered != null) OnEndTriggered();
        }
    }

    protected IEnumerator TriggerWisp(Player player, string[] messages)
    {
        player.ReceiveInput(false);

        // Input stays off until the dialog closes; with no messages, the animation fires and input
        // returns in the same frame.
        if (messages.Length > 0)
        {
            yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy, messages));
        }

        Wisp.Instance.TriggerAnimation(wispAnimation);
        player.ReceiveInput(true);
    }
}
