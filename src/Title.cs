/*
 * Plays a timed title sequence of credits, title and title move, then loads the next scene. The
 * Attack button skips straight to that load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Title : SceneBase
{
    public float sequenceDelay;
    public string nextSceneName;

    private Animator animator;
    private Coroutine titleSequence;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Kept so Update can stop this sequence when the player skips.
        titleSequence = StartCoroutine(ShowTitleSequence());
    }

    private void Update()
    {
        if (Input.GetButtonDown("Attack"))
        {
            // Stopping the sequence keeps it from starting a second scene load of its own, and
            // disabling this keeps another press from starting one.
            StopCoroutine(titleSequence);
            StartCoroutine(SceneController.LoadAsync(nextSceneName, LoadSceneMode.Single, false));
            enabled = false;
        }
    }

    /// <summary>
    /// Each pause lasts sequenceDelay seconds, and each step waits for its animator trigger
    /// coroutine to finish. Disabling the component before the load stops Update from starting a
    /// second load.
    /// </summary>
    private IEnumerator ShowTitleSequence()
    {
        yield return new WaitForSeconds(sequenceDelay);

        yield return StartCoroutine(animator.WaitForTrigger("ShowCredits", 0, 0.1f, 2));
        yield return new WaitForSeconds(sequenceDelay);

        yield return StartCoroutine(animator.WaitForTrigger("ShowTitle", 0, 0.1f, 2));
        yield return new WaitForSeconds(sequenceDelay);

        yield return StartCoroutine(animator.WaitForTrigger("MoveTitle", 0, 0.1f, 2));

        enabled = false;
        StartCoroutine(SceneController.LoadAsync(nextSceneName, LoadSceneMode.Single, false));
    }
}
