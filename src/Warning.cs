using UnityEngine;

/// <summary>
/// Short warning text, such as "Ability not ready", shown through the animator Open trigger.
/// </summary>
public class Warning : MonoBehaviour {

    public static Warning Instance { get; private set; }

    private Animator animator;
    private ShadowText text;

    private void Awake() {
        // The last instance to wake becomes the global one.
        Instance = this;
        animator = GetComponent<Animator>();
        text = transform.Find("Text").GetComponent<ShadowText>();
    }

    public void ShowMessage(WarningType warningType) {
        text.SetText(GetMessage(warningType));
        // The Open animation shows the text and hides it again, so each warning plays once.
        animator.SetTrigger("Open");
    }

    private string GetMessage(WarningType warningType) {
        switch (warningType) {
            case WarningType.AbilityNotReady:
                return "Ability not ready";
            case WarningType.CantDoThat:
                return "Can't do that";
            case WarningType.MustLandFirst:
                return "Must land first";
            default:
                return string.Empty;
        }
    }

}
