/*
 * Summons the arena's enemies from one point. Arena first calls Clear and then adds counts and
 * sets the window. StartSummoning then plays the active particles and runs a coroutine that waits
 * a random part of the remaining window before each summon. For each summon it finds a free spot
 * near the summoner and raises OnSummonEnemy with that position. Once the count reaches zero, it
 * waits out the rest of the window and switches the effects off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaEnemySummoner : MonoBehaviour
{
    public AudioClip summonSound;
    public AudioClip activateSound;
    public GameObject summonParticles;
    public RandomFloatRange positionOffsetX;
    public RandomFloatRange positionOffsetY;
    public int maxPlacementAttempts;
    public float maxSummonDelayPercent;

    /// <summary>
    /// Every layer except those listed, so an overlap on any other layer rejects a candidate summon
    /// position.
    /// </summary>
    private static int layerMask = ~(GameLayer.Ability.GetMask() + GameLayer.Debris.GetMask() + GameLayer.Default.GetMask() + GameLayer.CharacterOnly.GetMask() + GameLayer.ItemOnly.GetMask());

    public ArenaSummonEnemyEventHandler OnSummonEnemy { get; set; }
    private ParticleSystem activeParticles;
    private float summonDuration;
    private bool summonFullDuration;
    private int summonCount;

    private const float soundVolume = 1.0f;

    private void Awake()
    {
        Transform spawner = transform.Find("Spawner");
        activeParticles = spawner.Find("ActiveParticles").GetComponent<ParticleSystem>();
        // Effects start switched off. SetActive plays the activate sound whether it turns the
        // effects on or off.
        SetActive(false);
    }

    public void SetSummonDuration(float summonDuration)
    {
        this.summonDuration = summonDuration;
    }

    public void SetSummonFullDuration(bool summonFullDuration = true)
    {
        this.summonFullDuration = summonFullDuration;
    }

    public void IncrementSummonCount(int amount = 1)
    {
        summonCount += amount;
    }

    public void Clear()
    {
        summonCount = 0;
        summonFullDuration = false;
    }

    public void StartSummoning()
    {
        SetActive(HasEnemiesToSummon);
        StartCoroutine(SummonEnemies());
    }

    private IEnumerator SummonEnemies()
    {
        // Each delay is cut from the remaining window. For example, a 10-second window,
        // maxSummonDelayPercent 0.5 and Random.value 0.4 give a 2-second wait, leaving 8. The
        // count drops even when no handler is attached and nothing is summoned.
        float remainingSummonDuration = summonDuration;
        while (HasEnemiesToSummon)
        {
            float summonDelay = GetSummonDelay(remainingSummonDuration);
            yield return new WaitForSeconds(summonDelay);
            remainingSummonDuration -= summonDelay;

            SummonEnemy();
            summonCount--;
        }

        // For a summoner flagged for the full duration, this wait is 0, because its last delay
        // already used up the whole remainder.
        yield return new WaitForSeconds(remainingSummonDuration);
        SetActive(false);
    }

    private void SummonEnemy()
    {
        if (HasEnemiesToSummon && OnSummonEnemy != null)
        {
            Vector2 summonPosition = GetSummonPosition();
            AudioSourceManager.Instance.PlaySound(summonSound, transform.position, soundVolume);
            Instantiate(summonParticles, summonPosition, Quaternion.identity, transform);
            OnSummonEnemy(summonPosition);
        }
    }

    private float GetSummonDelay(float remainingSummonDuration)
    {
        // Only the last enemy of a flagged summoner waits out the whole remaining window. This
        // keeps the wave's summoning going to the end of EnemySpawnTime.
        if (!summonFullDuration || summonCount != 1)
        {
            return Random.value * remainingSummonDuration * maxSummonDelayPercent;
        }
        else
        {
            return remainingSummonDuration;
        }
    }

    private Vector2 GetSummonPosition()
    {
        // A linecast from a point to itself checks just that point for colliders. After
        // maxPlacementAttempts blocked tries, or with 0 or fewer attempts, the summoner's own
        // position is used.
        for (int i = 0; i < maxPlacementAttempts; i++)
        {
            Vector2 position = transform.position + new Vector3(positionOffsetX.Next(), positionOffsetY.Next());
            if (Physics2D.Linecast(position, position, layerMask).collider == null)
            {
                return position;
            }
        }

        return transform.position;
    }

    public bool HasEnemiesToSummon => summonCount > 0;

    private void SetActive(bool active = true)
    {
        AudioSourceManager.Instance.PlaySound(activateSound, transform.position, soundVolume);

        if (active)
        {
            activeParticles.Play();
        }
        else
        {
            activeParticles.Stop();
        }
    }
}
