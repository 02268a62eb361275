/*
 * Runs the slot machine window. The player buys a spin with credit scaled by the wager, the three
 * wheels spin and stop one after another from the Stop button or a timer, and a reward is spawned
 * when all wheels land on the same icon type. Credit only grows through GainCredit, by one per
 * completed dungeon floor. The spinning flag is shared by the Spin coroutine, AutoStopSequence and
 * TryStop: Spin sets it, polls the wheels each frame and clears it once none is moving, which also
 * ends the auto-stop loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Slots : InteractableWindow<SlotMachine>
{
    // Costs
    public int spinCreditCost;
    public int wagerIncrementAmount;

    // Slot wheel
    public RandomFloatRange slotWheelSpeed;
    public float slotWheelStopDelay;
    public RandomFloatRange slotWheelStopForce;
    public RandomFloatRange slotWheelAutoStopForce;
    public int slotIconCycles;
    public SlotIcon[] slotIcons;

    // Text
    public Color confirmColor;
    public Color denyColor;

    // Sound
    public AudioClip spinSound;
    public AudioClip increaseWagerSound;
    public AudioClip decreaseWagerSound;

    // Constants
    private const int creditIncrementAmount = 1;
    private const int MinWagerValue = 1;
    private const int MaxWagerValue = 5;
    private const int slotWheelCount = 3;

    // References
    private SlotWheel[] slotWheels;
    private ShadowText creditText;
    private ShadowText wagerText;
    private Button wagerSubtractButton;
    private Button wagerAddButton;
    private Button spinButton;
    private Button stopButton;
    private Image matchIcon;
    private Animator animator;

    // Spinning
    private int credit;
    private int wagerValue;
    private bool spinning;
    private float spinAutoStopTimer;
    private SlotIconType? matchSlotIconType;

    protected override void Awake()
    {
        base.Awake();

        Transform textPanel = windowPanel.Find("TextPanel");
        Transform slotWheelPanel = windowPanel.Find("SlotWheelPanel");
        Transform wagerValuePanel = textPanel.Find("WagerPanel").Find("ValuePanel");
        Transform buttonPanel = windowPanel.Find("ButtonPanel");

        // Slot Wheels
        FindSlotWheels(slotWheelPanel);

        // Texts
        creditText = textPanel.Find("CreditPanel").Find("ValueText").GetComponent<ShadowText>();
        wagerText = wagerValuePanel.Find("ValueText").GetComponent<ShadowText>();
        wagerSubtractButton = wagerValuePanel.Find("SubtractButton").GetComponent<Button>();
        wagerAddButton = wagerValuePanel.Find("AddButton").GetComponent<Button>();

        // Buttons
        spinButton = buttonPanel.Find("SpinButton").GetComponent<Button>();
        stopButton = buttonPanel.Find("StopButton").GetComponent<Button>();

        // Match Icon
        matchIcon = slotWheelPanel.Find("MatchIconGlow").Find("MatchIcon").GetComponent<Image>();

        // Animator
        animator = GetComponent<Animator>();

        // Button Actions
        wagerSubtractButton.onClick.AddListener(() => TryIncrementWagerValue(-wagerIncrementAmount));
        wagerAddButton.onClick.AddListener(() => TryIncrementWagerValue(wagerIncrementAmount));
        spinButton.onClick.AddListener(TrySpin);
        stopButton.onClick.AddListener(() => TryStop(slotWheelStopForce.Next()));

        // Set here so that the TryIncrementWagerValue(0) call in Start finds a valid wager and
        // refreshes the wager text, buttons and credit colour without playing a sound.
        wagerValue = MinWagerValue;
    }

    private void Start()
    {
        TryIncrementWagerValue(0);
        ShowSpinButton();
        FillSlotWheels();
        GameManager.Instance.OnDungeonFloorCompleted(GainCredit);
    }

    // button interactions

    private void TryIncrementWagerValue(int value)
    {
        Debug.Log($"Increment Wager: {value}");
        int newValue = wagerValue + value;
        // Out-of-range results are ignored. With an increment of 1, adding to a wager of 5 leaves
        // it at 5; with an increment of 2, the wager steps 1, 3, 5.
        if (newValue >= MinWagerValue && newValue <= MaxWagerValue)
        {
            wagerValue += value;
            UpdateWagerValueButtons();
            UpdateCreditText();
            UpdateSpinButton();
            wagerText.SetText(GetWagerValueString());

            if (value != 0)
                AudioSourceManager.Instance.PlayOneShot(value > 0 ? increaseWagerSound : decreaseWagerSound);
        }
    }

    private void TrySpin()
    {
        if (CanSpin)
        {
            Debug.Log("Spin");
            // Credit is taken before the coroutine starts. ShowSpinButton(false) then swaps in the
            // Stop button and disables both wager buttons, so the cost cannot change mid-spin.
            credit -= SpinCost;
            UpdateCreditText();
            UpdateSpinButton();
            ShowSpinButton(false);
            StartCoroutine(Spin());
        }
    }

    private void TryStop(float stopForce)
    {
        Debug.Log("Stop");

        // Stop the current wheel if it's stoppable
        if (spinning)
        {
            // Wheels stop in array order, one per call: the first wheel that can still stop is
            // stopped, and the count records how far the loop got. The button stays usable unless
            // the loop reached the last wheel; stopping wheel 3 and finding no stoppable wheel
            // both give a count of 3.
            int stoppedWheelCount = 0;
            foreach (SlotWheel wheel in slotWheels)
            {
                stoppedWheelCount++;
                if (wheel.CanStop)
                {
                    wheel.Stop(stopForce);
                    // Restarting the timer means the auto-stop fires slotWheelStopDelay seconds
                    // after the latest stop, whether manual or automatic.
                    ResetSpinAutoStopTimer();
                    break;
                }
            }
            stopButton.interactable = (stoppedWheelCount != slotWheels.Length);
        }
    }

    // wheel interactions

    private IEnumerator AutoStopSequence()
    {
        // Counts down each frame while spinning and calls TryStop with an auto-stop force when the
        // timer runs out, so the wheels stop one by one even without input.
        ResetSpinAutoStopTimer();
        while (spinning)
        {
            if (spinAutoStopTimer > 0f)
            {
                spinAutoStopTimer -= Time.deltaTime;
            }
            else
            {
                ResetSpinAutoStopTimer();
                TryStop(slotWheelAutoStopForce.Next());
            }

            yield return null; // next frame
        }
    }

    private IEnumerator Spin()
    {
        // prevent window from closing
        spinning = true;
        EnableCloseButton(false);

        // Nothing can stop before the wheels move, so the stop button waits for them.
        stopButton.interactable = false;

        AudioSourceManager.Instance.PlayOneShot(spinSound);
        yield return StartCoroutine(TownInteractable.PullLever());

        foreach (var wheel in slotWheels)
            wheel.Spin(slotWheelSpeed.Next());
        stopButton.interactable = true;

        StartCoroutine(AutoStopSequence());

        while (spinning)
        {
            bool spinningCheck = false;
            foreach (var wheel in slotWheels)
            {
                spinningCheck |= wheel.Spinning;
            }
            // The flag stays true until no wheel reports Spinning; clearing it also ends
            // AutoStopSequence and makes TryStop do nothing.
            spinning = spinningCheck;

            yield return null;
        }

        // all done spinning, check for a win
        if (SlotWheelIconsMatch())
        {
            Debug.Log("Winner!");
            TownInteractable.TriggerAnimation("StopMatch");
            yield return StartCoroutine(animator.WaitForTrigger("Winner"));
            // matchSlotIconType holds the shared type here because SlotWheelIconsMatch returned
            // true, so .Value is set.
            TownInteractable.SpawnReward(matchSlotIconType.Value, wagerValue);
        }
        else
        {
            // Idle animation
            TownInteractable.TriggerAnimation("StopNoMatch");

            yield return new WaitForSeconds(slotWheelStopDelay);
        }

        // reset the window to normal
        EnableCloseButton(true);
        ShowSpinButton();
    }

    private void ResetSpinAutoStopTimer()
    {
        spinAutoStopTimer = slotWheelStopDelay;
    }

    // state updates

    private void UpdateWagerValueButtons()
    {
        wagerSubtractButton.interactable = (wagerValue > MinWagerValue);
        wagerAddButton.interactable = (wagerValue < MaxWagerValue);
    }

    private void UpdateSpinButton()
    {
        spinButton.interactable = CanSpin;
    }

    private void UpdateCreditText()
    {
        // Credit shows as current/cost. For example, with spinCreditCost 2 and wager 3 it reads
        // 4/6 in denyColor, because 4 is below the cost of 6.
        creditText.SetColor(CanSpin ? confirmColor : denyColor);
        creditText.SetText(GetCreditTextString());
    }

    // string helpers

    private string GetCreditTextString()
    {
        return $"{credit}/{SpinCost}";
    }

    private string GetWagerValueString()
    {
        return $"{wagerValue}x";
    }

    // getters

    private int SpinCost => spinCreditCost * wagerValue;

    /// <summary>
    /// Credit equal to the cost is enough to spin.
    /// </summary>
    private bool CanSpin => credit >= SpinCost;

    // initialization

    private void FindSlotWheels(Transform slotWheelPanel)
    {
        slotWheels = new SlotWheel[slotWheelCount];
        for (int wheelIndex = 0; wheelIndex < slotWheelCount; wheelIndex++)
        {
            // Wheel objects must be named SlotWheel1 to SlotWheel3 under the slot wheel panel.
            slotWheels[wheelIndex] = slotWheelPanel.Find($"SlotWheel{wheelIndex + 1}").GetComponent<SlotWheel>();
        }
    }

    private void FillSlotWheels()
    {
        // for the number of slot wheels, fill them
        foreach (SlotWheel slotWheel in slotWheels)
            slotWheel.SetSlotIcons(GetSlotIcons());
    }

    // create a list of slotIcons that repeats the list of shuffled icons by n cycles
    private List<SlotIcon> GetSlotIcons()
    {
        List<SlotIcon> allSlotIcons = new List<SlotIcon>();
        List<SlotIcon> firstCycle = null;
        for (int cycle = 0; cycle < slotIconCycles; cycle++)
        {
            List<SlotIcon> cycleIcons = GetRandomSlotIconOrder();
            // The last cycle reuses the first cycle's order, so each strip begins and ends with
            // the same icon sequence. With slotIconCycles of 1 the single cycle is both first and
            // last, and 0 gives an empty strip.
            if (cycle == 0)
                firstCycle = cycleIcons;
            else if (cycle == slotIconCycles - 1 && firstCycle != null)
                cycleIcons = firstCycle;
            allSlotIcons.AddRange(cycleIcons);
        }

        return allSlotIcons;
    }

    private List<SlotIcon> GetRandomSlotIconOrder()
    {
        List<SlotIcon> slotIconDeck = new List<SlotIcon>(slotIcons);
        List<SlotIcon> icons = new List<SlotIcon>();

        // shuffle the cards to have them spin in a random order
        while (slotIconDeck.Count > 0)
        {
            // Draws without replacement, since Random.Range with ints excludes its upper bound, so
            // each entry of slotIcons appears once per cycle.
            int randomIndex = Random.Range(0, slotIconDeck.Count);
            icons.Add(slotIconDeck[randomIndex]);
            slotIconDeck.RemoveAt(randomIndex);
        }

        return icons;
    }
    // visibility toggles

    private void ShowSpinButton(bool show = true)
    {
        UpdateWagerValueButtons();
        // Recomputes the limits first and then ANDs them with show, so hiding disables both wager
        // buttons while showing restores only those the wager limits allow.
        wagerAddButton.interactable &= show;
        wagerSubtractButton.interactable &= show;

        spinButton.gameObject.SetActive(show);
        stopButton.gameObject.SetActive(!show);
    }

    // win state helpers

    private bool SlotWheelIconsMatch()
    {
        // check to see if all the slot wheels are on the same icon
        matchSlotIconType = null;
        // The first wheel sets the type and the match icon sprite. Any later wheel with a
        // different type returns false, which leaves the first wheel's type and sprite in place.
        foreach (var wheel in slotWheels)
        {
            var wheelIcon = wheel.GetCurrentSlotIcon();
            if (!matchSlotIconType.HasValue)
            {
                matchSlotIconType = wheelIcon.type;
                matchIcon.sprite = wheelIcon.GetSprite();
            }
            else if (wheelIcon.type != matchSlotIconType.Value)
            {
                return false;
            }
        }

        return true;
    }

    // event subscribers

    private void GainCredit()
    {
        credit++;
        UpdateCreditText();
        UpdateSpinButton();
    }

    // sounds
    private void PlaySound(AudioClip audioClip)
    {
        AudioSourceManager.Instance.PlayOneShot(audioClip);
    }
}
