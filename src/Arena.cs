/*
 * Runs a wave-based arena fight on top of CombatZone. Start loads the arena grid, clones one
 * summoner per configured position and enters the arena. Each wave then runs as a chain: StartWave
 * sets the enemy level and spawn count, spreads the count across the summoners and starts the wave
 * timer. Update ends the wave when every enemy is gone or the timer completes, and EndWave adds
 * the time and starts the next wave. PlayerDeath stops that chain, clears the field, scores waves
 * cleared times accumulated time, pays coins and shows the results, whose buttons either re-enter
 * the arena or leave for town.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void ArenaEnemySpawnedEventHandler(Enemy enemy, Arena.EnemyAffix affix);

public class Arena : CombatZone
{
    /// <summary>
    /// Affix rolled for an enemy spawned in the arena.
    /// </summary>
    public enum EnemyAffix
    {
        None
    }

    /// <summary>
    /// Prefab that InstantiateEnemySummoners clones once for each entry of enemySummonerPositions.
    /// </summary>
    public ArenaEnemySummoner arenaEnemySummoner;
    public Vector2 playerStartPosition;
    public Vector2[] enemySummonerPositions;
    public int enemyStartLevel;
    public int waveLevelIncrement;
    /// <summary>
    /// Fraction of the wave cooldown's duration that each summoner gets as its summon window (see
    /// EnemySpawnTime).
    /// </summary>
    [Range(0, 1)]
    public float enemySpawnPercent;
    public RandomIntRange enemySpawnCount;
    /// <summary>
    /// Number of waves over which the spawn count rises and falls through one full sine cycle in
    /// GetEnemySpawnCount.
    /// </summary>
    public int enemyCountCycleWaves;
    public Cooldown waveCooldown;
    public float waveInfoDelay;
    public float waveEndDelay;
    public float enemySummonerDelay;
    public float rewardScoreScalar;

    private List<ArenaEnemySummoner> enemySummoners;
    private ArenaInfo arenaInfo;
    private ArenaResults arenaResults;
    private int waveNumber;
    private bool waveActive;
    private int accumulatedTime;
    /// <summary>
    /// Holds the StartWave or EndWave coroutine that EndWave and Update start, so PlayerDeath can
    /// stop the wave chain.
    /// </summary>
    private Coroutine currentCoroutine;

    protected override void Awake()
    {
        base.Awake();

        //set game manager zone
        GameManager.Instance.SetZone(Zone.Arena);

        // These lookups run after the zone is set, and later code expects both objects to exist in
        // the scene.
        arenaInfo = FindObjectOfType<ArenaInfo>();
        arenaResults = FindObjectOfType<ArenaResults>();

        arenaResults.OnRetryButtonClicked(delegate
        {
            StartCoroutine(RetryArena());
        });
        arenaResults.OnLeaveButtonClicked(delegate
        {
            StartCoroutine(LeaveArena());
        });
    }

    private void Start()
    {
        gridGenerator.Load(Zone.Arena);
        InstantiateEnemySummoners();
        StartCoroutine(EnterArena());
    }

    private void Update()
    {
        if (waveActive)
        {
            waveCooldown.Update();
            arenaInfo.SetTime(waveCooldown.CurrentDuration);

            // EndWave clears waveActive before its first yield, so this check starts EndWave only
            // once per wave.
            if (AllEnemiesSlain || waveCooldown.IsComplete)
            {
                currentCoroutine = StartCoroutine(EndWave());
            }
        }
    }

    private void InstantiateEnemySummoners()
    {
        enemySummoners = new List<ArenaEnemySummoner>();
        Transform summonerParent = transform.Find("EnemySummoners");
        foreach (Vector2 pos in enemySummonerPositions)
        {
            ArenaEnemySummoner summoner = Instantiate<ArenaEnemySummoner>(arenaEnemySummoner, pos, Quaternion.identity, summonerParent);
            summoner.OnSummonEnemy += OnSummonEnemy;
            summoner.SetSummonDuration(EnemySpawnTime);
            enemySummoners.Add(summoner);
        }
    }

    private IEnumerator EnterArena()
    {
        // EnterArena also runs on retry, so the wave number and accumulated time start again from
        // wave 1 and 0.
        waveNumber = 1;
        accumulatedTime = 0;
        currentCoroutine = null;

        //move player to start position then perform door exit animation
        player.transform.position = playerStartPosition;
        player.TriggerAnimation("WoodDoorExit");
        CameraController.Instance.SnapToPlayer();

        //lift overlay
        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(false));
        yield return StartCoroutine(Notification.Instance.WaitForShow("Get Ready"));

        // StartWave is not awaited, so the zoom and player input start while the wave announcement
        // plays.
        StartCoroutine(StartWave());

        CameraController.Instance.Zoom(ZoomLevel.Default);

        player.ReceiveInput(true);
    }

    private IEnumerator StartWave()
    {
        arenaInfo.SetWave(waveNumber);
        arenaInfo.SetTime(waveCooldown.duration);
        yield return StartCoroutine(Notification.Instance.WaitForShow($"Wave {waveNumber}"));
        yield return StartCoroutine(Notification.Instance.Countdown(3));

        // Archetypes are refreshed with the new wave's level before the summoners get their
        // counts, so OnSummonEnemy spawns at the matching level.
        enemySpawner.RefreshEnemyArchtypes(EnemyLevel);
        DistributeEnemySpawnCount(GetEnemySpawnCount(waveNumber));

        // The timer is triggered only after the countdown, so the announcements take no time from
        // the wave.
        waveCooldown.Trigger();
        StartCoroutine(StartEnemySummoners());

        waveActive = true;
    }

    private IEnumerator EndWave()
    {
        waveActive = false;
        // Only the whole-number part is kept: a CurrentDuration of 12.8 adds 12.
        accumulatedTime += (int)waveCooldown.CurrentDuration;

        yield return new WaitForSeconds(waveEndDelay);
        yield return StartCoroutine(Notification.Instance.WaitForShow($"Wave Incoming"));

        arenaInfo.SetTime(0);
        arenaInfo.SetTime(accumulatedTime, true);
        yield return new WaitForSeconds(waveInfoDelay);
        arenaInfo.SetWave(waveNumber, true);
        yield return new WaitForSeconds(waveInfoDelay);

        // The wave number is raised only here, after a wave has ended, so WavesCleared is
        // waveNumber minus one.
        waveNumber++;
        currentCoroutine = StartCoroutine(StartWave());
    }

    protected override IEnumerator PlayerDeath()
    {
        // Clearing waveActive first keeps Update from starting EndWave while the death sequence
        // runs.
        waveActive = false;
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }
        
        currentCoroutine = null;
        yield return new WaitForSeconds(2.0f);

        //close overlay
        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible());

        // Summoner counts and live enemies are cleared while the overlay is closed, so a retry
        // starts on an empty field.
        ClearEnemySummoners();
        enemySpawner.Clear();
        arenaInfo.Reset();

        yield return StartCoroutine(DefeatOverlay.Instance.WaitForSetOpen(false));

        //save arena results
        ArenaResultsInfo info = new ArenaResultsInfo(WavesCleared, accumulatedTime, GetScore(WavesCleared, accumulatedTime));
        int coinReward = GetCoinReward(info.score);
        StartCoroutine(arenaResults.Show(info, coinReward));

        player.CollectCoin(coinReward);
        player.Respawn();
    }

    private IEnumerator RetryArena()
    {
        Debug.Log("Retry Arena");
        yield return StartCoroutine(EnterArena());
    }

    private IEnumerator LeaveArena()
    {
        Debug.Log("Leave Arena");
        GameManager.Instance.TransitionToTown();
        yield return null;
    }

    /// <summary>
    /// Each enemy goes to a summoner picked at random, so one summoner can get several enemies and
    /// another none. Only the summoner that gets the first enemy is flagged to hold its last summon
    /// until the end of its window. With a count of 0, no summoner is flagged and none summons.
    /// </summary>
    private void DistributeEnemySpawnCount(int spawnCount)
    {
        ClearEnemySummoners();
        Debug.Log($"Distributing {spawnCount} enemies");
        for (int i = 0; i < spawnCount; i++)
        {
            // The integer overload of Random.Range excludes its upper bound, so this is always a
            // valid index.
            int selectedSummonerIndex = Random.Range(0, enemySummoners.Count);
            enemySummoners[selectedSummonerIndex].IncrementSummonCount();

            if (i == 0)
            {
                enemySummoners[selectedSummonerIndex].SetSummonFullDuration();
            }
        }
    }

    private void ClearEnemySummoners()
    {
        foreach (ArenaEnemySummoner summoner in enemySummoners)
        {
            summoner.Clear();
        }
    }

    /// <summary>
    /// Summoners start one after another, enemySummonerDelay apart. This includes summoners with
    /// nothing to summon, which only switch their effects off at the end of their window.
    /// </summary>
    private IEnumerator StartEnemySummoners()
    {
        foreach (ArenaEnemySummoner summoner in enemySummoners)
        {
            summoner.StartSummoning();
            yield return new WaitForSeconds(enemySummonerDelay);
        }
    }

    private void OnSummonEnemy(Vector2 position)
    {
        enemySpawner.Spawn(EnemyLevel, position);
    }

    /// <summary>
    /// For example, a wave duration of 60 and a percent of 0.5 give each summoner a 30-second
    /// window.
    /// </summary>
    private float EnemySpawnTime => waveCooldown.duration * enemySpawnPercent;
    /// <summary>
    /// For example, start level 1 with an increment of 2 gives level 5 on wave 3.
    /// </summary>
    private int EnemyLevel => ((waveNumber - 1) * waveLevelIncrement) + enemyStartLevel;
    /// <summary>
    /// The wave counts as cleared only after every summoner has used up its count and the spawner
    /// reports no live enemies.
    /// </summary>
    private bool AllEnemiesSlain => !SummoningEnemies && enemySpawner.EnemyCount == 0;
    private int WavesCleared => waveNumber - 1;

    private bool SummoningEnemies
    {
        get
        {
            foreach (ArenaEnemySummoner summoner in enemySummoners)
            {
                if (summoner.HasEnemiesToSummon)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// The result is a sine wave shifted up to lie between 0 and 1, then scaled onto
    /// enemySpawnCount. With 8 cycle waves, horzOffset is 2 and period is 8/(2π). Wave 2 gives 0.5,
    /// wave 4 gives 1, wave 6 gives 0.5 and wave 8 gives 0. With minValue 4 and Range 6, wave 4
    /// spawns 10 and wave 8 spawns 4. The cast truncates, so wave 1 (≈0.146) gives 4.88, which
    /// becomes 4.
    /// </summary>
    private int GetEnemySpawnCount(int wave)
    {
        float amplitude = 0.5f;
        // This is integer division, so a cycle of 10 waves gives an offset of 2, not 2.5.
        int horzOffset = enemyCountCycleWaves / 4;
        float period = enemyCountCycleWaves / (2.0f * Mathf.PI);
        float vertOffset = 0.5f;
        return (int)(enemySpawnCount.minValue + (enemySpawnCount.Range * GetSinWaveValue(wave, amplitude, horzOffset, period, vertOffset)));
    }

    private float GetSinWaveValue(float x, float a, float h, float b, float k)
    {
        return a * Mathf.Sin((x - h) / b) + k;
    }

    private int GetScore(int wavesCleared, int timeAccumulated)
    {
        return wavesCleared * timeAccumulated;
    }

    private int GetCoinReward(int score)
    {
        return (int)(score * rewardScoreScalar);
    }
}
