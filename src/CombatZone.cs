/*
 * Base for combat areas. It finds the scene's player, enemy spawner and grid generator, and
 * subscribes to the player's death so each subclass can run its own PlayerDeath coroutine.
 * Subclasses must call base.Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class CombatZone : MonoBehaviour
{
    protected Player player;
    protected EnemySpawner enemySpawner;
    protected GridGenerator gridGenerator;

    protected abstract IEnumerator PlayerDeath();

    protected virtual void Awake()
    {
        player = FindObjectOfType<Player>();
        enemySpawner = FindObjectOfType<EnemySpawner>();
        gridGenerator = FindObjectOfType<GridGenerator>();
        player.OnDeath += OnPlayerDeath;
    }

    private void OnPlayerDeath(Vector2 position)
    {
        // Unity's overloaded null check is true for a destroyed zone, which then unsubscribes
        // instead of starting a coroutine.
        if (this != null)
        {
            StartCoroutine(PlayerDeath());
        }
        else
        {
            player.OnDeath -= OnPlayerDeath;
        }
    }
}
