/*
 * Shows a portrait dialog box that types queued messages one character at a time and steps through
 * them on click. Open sets the speaker's portrait and name from the matching profile, queues the
 * messages and starts ShowNextMessage. If the box is closed, ShowNextMessage plays the open sound
 * and waits on the animator. It then types the next queued message while StartLoadingIcon spins
 * the icon. These coroutines and ButtonClicked share the messageComplete flag: a click during
 * typing sets it so the message finishes at once, and a later click either shows the next message
 * or, when the queue is empty, clears the animator's Open bool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Dialog : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; with several instances, the last one to wake is the one reachable here.
    /// </summary>
    public static Dialog Instance { get; private set; }

    /// <summary>
    /// Seconds between typed characters, and also between loading icon frames.
    /// </summary>
    public float characterDelay;

    public AudioClip openSound, closeSound;

    public RandomAudioClipCollection messageSounds;

    public DialogProfile[] dialogProfiles;

    private ShadowText nameText, dialogText, iconText;
    
    private Image portraitImage;

    private Animator animator;

    /// <summary>
    /// Open adds to this queue and ShowNextMessage takes one message per call; ButtonClicked checks
    /// its count to choose between advancing and closing.
    /// </summary>
    private Queue<string> messageQueue;

    /// <summary>
    /// Frames the icon cycles through while a message types; after the last frame it wraps back to
    /// the first.
    /// </summary>
    private char[] iconLoadingChars = new char[6] { '\'', '|', '/', '-', '\\', '|' };
    private const char iconIdleChar = '>';

    /// <summary>
    /// Shared stop flag: the typing loop and the icon coroutine run until it is true, and
    /// ButtonClicked sets it to skip the rest of the typing.
    /// </summary>
    private bool messageComplete;

    void Awake()
    {
        Instance = this;

        // Children are found by name, and Transform.Find returns null for a missing name, so
        // renaming a child in the window hierarchy makes these chained calls throw at startup.
        Transform windowPanel = transform.Find("Window").Find("Panel");
        Transform textPanel = windowPanel.Find("TextPanel");

        nameText = textPanel.Find("NameText").GetComponent<ShadowText>();
        dialogText = textPanel.Find("DialogText").GetComponent<ShadowText>();
        iconText = windowPanel.Find("IconPanel").Find("IconText").GetComponent<ShadowText>();
        portraitImage = windowPanel.Find("PortraitPanel").Find("PortraitImage").GetComponent<Image>();

        windowPanel.GetComponent<Button>().onClick.AddListener(ButtonClicked);

        animator = GetComponent<Animator>();
        messageQueue = new Queue<string>();
    }

    public void Open(DialogProfileType profileType, string[] messages)
    {
        DialogProfile dialogProfile = GetDialogProfile(profileType);

        portraitImage.sprite = dialogProfile.portraitImage;
        nameText.SetText(string.Format("{0}:", dialogProfile.name));
        dialogText.SetText(string.Empty);

        // The queue is not cleared, so calling Open while messages are still pending appends to
        // the current conversation.
        QueueMessages(messages);
        StartCoroutine(ShowNextMessage());
    }

    /// <summary>
    /// Lets a caller yield on the whole conversation: it reads the animator's Open bool once per
    /// frame and finishes when the bool reads false.
    /// </summary>
    public IEnumerator OpenWaitToClose(DialogProfileType profileType, params string[] messages)
    {
        Open(profileType, messages);

        while (IsOpen)
        {
            yield return null;
        }
    }

    private IEnumerator ShowNextMessage()
    {
        if (!IsOpen)
        {
            AudioSourceManager.Instance.PlayOneShot(openSound, 0.2f);

            // Yielding on the nested coroutine holds the typing back until that animator coroutine
            // finishes.
            yield return StartCoroutine(animator.WaitForBool("Open", "Close", true, 0, 0.1f, 2));
        }

        if (messageQueue.Count > 0)
        {
            messageComplete = false;
            int subMessageLength = 0;

            string message = messageQueue.Dequeue();

            StartCoroutine(StartLoadingIcon());

            // The shown prefix grows by one character per step; for "Hi" it shows "H", waits
            // characterDelay, then shows "Hi" and waits once more.
            while (subMessageLength < message.Length)
            {
                // A click during typing sets messageComplete, and the next step prints the whole
                // message and leaves the loop.
                if (messageComplete)
                {
                    dialogText.SetText(message);
                    break;
                }

                dialogText.SetText(message.Substring(0, ++subMessageLength));

                yield return new WaitForSeconds(characterDelay);
            }

            // Also set here so the icon coroutine stops and the next click advances when the
            // message typed out without a click, or was empty.
            messageComplete = true;
        }
    }

    private IEnumerator StartLoadingIcon()
    {
        int currentLoadingChar = 0;
        while (!messageComplete)
        {
            if (currentLoadingChar < iconLoadingChars.Length)
            {
                iconText.SetText(iconLoadingChars[currentLoadingChar].ToString());

                AudioSourceManager.Instance.PlayOneShot(messageSounds.GetAudioClip(), 0.2f);

                yield return new WaitForSeconds(characterDelay);

                currentLoadingChar++;
            }
            else
            {
                currentLoadingChar = 0;
            }
        }

        // Once the message is done, the icon rests on the idle character.
        iconText.SetText(iconIdleChar.ToString());
    }

    private void QueueMessages(string[] messages)
    {
        if (messages != null)
        {
            foreach (string message in messages)
            {
                messageQueue.Enqueue(message);
            }
        }
    }

    private void ButtonClicked()
    {
        // The first click during typing only finishes the message; the loop in ShowNextMessage
        // picks up the flag on its next step.
        if (!messageComplete)
        {
            messageComplete = true;
            return;
        }

        if (IsOpen)
        {
            animator.SetTrigger("Click");

            if (messageQueue.Count > 0)
            {
                StartCoroutine(ShowNextMessage());
            }
            else
            {
                AudioSourceManager.Instance.PlayOneShot(closeSound, 0.2f);

                animator.SetBool("Open", false);
            }
        }
    }

    /// <summary>
    /// Linear search by type; returns the first match, or null when no profile has that type.
    /// </summary>
    private DialogProfile GetDialogProfile(DialogProfileType profileType)
    {
        foreach (var dialogProfile in dialogProfiles)
        {
            if (dialogProfile.type == profileType)
            {
                return dialogProfile;
            }
        }

        return null;
    }

    private bool IsOpen
    {
        get { return animator.GetBool("Open"); }
    }
}
