/*
 * Keeps a window's open state in the Animator's "Open" bool, so opening, closing and querying all
 * go through the animation controller.
 */
using UnityEngine;

public abstract class OverlayWindow : Window
{
    private Animator animator;
    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
    }

    public override bool IsOpen()
    {
        return animator.GetBool("Open");
    }

    public override void SetOpen(bool open = true)
    {
        animator.SetBool("Open", open);
    }
}
