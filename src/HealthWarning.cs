/*
 * Scene singleton, set by the last instance to wake, that passes a health value to its Animator's
 * HealthPercent float.
 */
using UnityEngine;

public class HealthWarning : MonoBehaviour {

    public static HealthWarning Instance { get; private set; }

    private Animator animator;

    private void Awake () {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void SetHealthPercent (float value) {
        animator.SetFloat("HealthPercent", value);
    }

}
