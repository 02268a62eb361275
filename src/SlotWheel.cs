/*
 * Animates one reel by moving an icon panel upward in Update while its speed decays, wrapping back
 * near the top, and snapping to the nearest icon once the speed falls to minSpeed. Slots fills the
 * reel with SetSlotIcons, starts it with Spin and slows it with Stop, which is allowed once per
 * spin while CanStop holds. After Spinning turns false, GetCurrentSlotIcon reports the icon at the
 * snapped position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotWheel : MonoBehaviour
{
    // Speed
    public float minSpeed;
    public float speedDecay;
    public float minStopSpeed;

    // References
    private Image animatedIcon;
    private Transform highlight;
    private RectTransform iconPanel;
    private List<SlotIcon> slotIcons;
    private Animator animator;

    // State
    private float currentSpeed;

    // constants
    private const int slotIconSize = 75;
    private const int slotIconSpacing = 5;
    private const float slotIconHalfSize = slotIconSize * 0.5f;
    /// <summary>
    /// Each icon takes slotSize = 75 + 5 = 80 units of panel height, and a y of 37.5, the first
    /// icon's centre, is index 0.
    /// </summary>
    private const int slotSize = slotIconSize + slotIconSpacing;

    public bool Spinning { get; private set; }
    public bool Stopped { get; private set; }

    private void Awake()
    {
        FindSlotIcons();

        animatedIcon = transform.Find("AnimatedIcon").GetComponent<Image>();
        highlight = transform.Find("Highlight");

        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (Spinning)
        {
            Vector3 position = iconPanel.localPosition;
            if (currentSpeed > minSpeed)
            {
                // move down
                position.y += currentSpeed * Time.deltaTime;
                currentSpeed -= speedDecay * Time.deltaTime;

                // reset back to top
                if (position.y > MaxVerticalPosition - slotSize)
                {
                    position.y = 2 * slotSize + slotIconHalfSize;
                }
            }
            else
            {
                // stop spinning!
                Spinning = false;
                currentSpeed = 0f;
                animator.SetTrigger("Stop");
                highlight.gameObject.SetActive(false);
                animatedIcon.sprite = GetCurrentSlotIcon().GetSprite();

                // snap the slotWheel to a consistent location multipled by the lock in point
                position.y = CurrentSlotIndex * slotSize + slotIconHalfSize;
            }

            iconPanel.localPosition = position;
        }
    }

    private void FindSlotIcons()
    {
        slotIcons = new List<SlotIcon>();
        iconPanel = transform.Find("IconPanel").GetComponent<RectTransform>();
        foreach (Transform child in iconPanel.transform)
        {
            SlotIcon slotIcon = child.GetComponent<SlotIcon>();
            if (slotIcon != null)
                slotIcons.Add(slotIcon);
        }
    }

    private void ClearSlotIcons()
    {
        if (slotIcons != null)
        {
            foreach (SlotIcon slotIcon in slotIcons)
            {
                Destroy(slotIcon.gameObject);
            }
            slotIcons.Clear();
        }
        slotIcons = new List<SlotIcon>();
    }

    public void SetSlotIcons(List<SlotIcon> slotIcons)
    {
        ClearSlotIcons();
        // spawn the icons in the slot wheel
        foreach (SlotIcon slotIcon in slotIcons)
            this.slotIcons.Add(Instantiate(slotIcon, iconPanel));
    }

    // toggle rotation
    public void Spin(float speed)
    {
        currentSpeed = speed;
        Spinning = speed > 0f;
        // A speed of zero or less leaves the wheel idle and marks it stopped, so CanStop is false.
        Stopped = !Spinning;

        highlight.gameObject.SetActive(Spinning);
    }

    // wheel stop interactions

    public bool CanStop => !Stopped && currentSpeed > minStopSpeed;

    public void Stop(float stopForce)
    {
        Stopped = true;
        // Sets Stopped so this wheel cannot be stopped again during this spin; the scaled speed
        // still decays in Update until it drops to minSpeed.
        currentSpeed *= stopForce;

        highlight.gameObject.SetActive(false);
    }

    // getters

    private float MaxVerticalPosition => iconPanel.rect.height - slotIconHalfSize;

    public SlotIcon GetCurrentSlotIcon()
    {
        return slotIcons[CurrentSlotIndex];
    }

    private int CurrentSlotIndex => Mathf.RoundToInt((iconPanel.localPosition.y - slotIconHalfSize) / slotSize);

    // sounds
    private void PlaySound(AudioClip audioClip)
    {
        AudioSourceManager.Instance.PlayOneShot(audioClip);
    }
}
