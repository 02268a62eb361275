/*
 * Singleton that drifts toward a target point by physics force and plays named animator triggers.
 * Awake registers the instance and caches the child Body, its BurstParticles and the components,
 * so those children must exist. Each frame, Update pushes the Rigidbody2D toward targetPosition
 * while the wisp is farther away than movementDeadzone. SetPosition teleports and also resets the
 * target so no drift follows, while SetTargetPosition only changes the goal.
 */
using System.Collections;
using UnityEngine;

public class Wisp : MonoBehaviour
{
    public static Wisp Instance { get; private set; }

    public float speed;
    public float movementDeadzone;

    private Transform body;
    private Animator animator;
    private Rigidbody2D rigidBody2D;
    private Vector3 targetPosition;
    private ParticleSystem burstParticles;
    private const float soundVolume = 1f;

    private void Awake()
    {
        Instance = this;

        body = transform.Find("Body");
        animator = GetComponent<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        burstParticles = transform.Find("Body").Find("BurstParticles").GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (Vector3.Distance(transform.position, targetPosition) > movementDeadzone)
        {
            MoveToTargetPosition();
        }
    }

    public void TriggerAnimation(WispAnimation animation)
    {
        animator.SetTrigger(animation.ToString());
    }

    public IEnumerator WaitForAnimation(WispAnimation animation)
    {
        yield return StartCoroutine(animator.WaitForTrigger(animation.ToString(), 0, 0.1f, 2));
    }

    public void SetPosition(Vector2 position)
    {
        this.transform.position = position;
        SetTargetPosition(position);
    }

    public void SetTargetPosition(Vector2 position)
    {
        targetPosition = position;
    }

    private void MoveToTargetPosition()
    {
        // Normalizing makes the force magnitude equal speed at any distance; with speed 5 the push
        // is 5 whether the target is 1 or 100 units away.
        Vector3 direction = Vector3.Normalize(targetPosition - transform.position);
        rigidBody2D.AddForce(speed * direction);
    }

    private void TriggerBurstParticles()
    {
        burstParticles.Play(true);
    }

    public Vector3 BodyPosition { get { return body.position; } }

    private void PlaySound(AudioClip audioClip)
    {
        AudioSourceManager.Instance.PlayOneShot(audioClip, soundVolume);
    }
}
