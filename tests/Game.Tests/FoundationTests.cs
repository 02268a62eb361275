/*
 * Checks three small building blocks on their own: Cooldown timing against game time,
 * RarityProbabilityChooser rolls and chances, and a DebrisSpawner burst. Time advances in fixed
 * frames, so the expected values follow from step counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: cooldown timing, weighted rolls, debris bursts.
/// </summary>
public class FoundationTests : GameTest
{
    /// <summary>
    /// Each step is one 0.02 s frame followed by one Update; the 0.001 margin keeps float drift
    /// from adding a step, so 0.5 s gives exactly 25 steps.
    /// </summary>
    static void Tick(Cooldown cooldown, float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += 0.02f)
        {
            StandIn.Frame();
            cooldown.Update();
        }
    }

    [Fact]
    public void CooldownRunsOutWithGameTimeAndResetOnlyShortens()
    {
        Cooldown cooldown = new Cooldown(1f, true);
        Tick(cooldown, 0.5f);
        Assert.True(cooldown.IsRunning);
        Assert.Equal(0.5f, cooldown.Percent, 2);

        // Delay leaves a running cooldown's duration at 1 s, and after Reset(0.25) a further
        // Reset(0) still leaves 0.25.
        cooldown.Delay(5f);
        Assert.Equal(1f, cooldown.CurrentDuration, 3);
        cooldown.Reset(0.25f);
        cooldown.Reset(0f);
        Assert.Equal(0.25f, cooldown.CurrentDuration, 3);

        // With time scale 0, a whole second of frames does not finish the cooldown; 0.3 s at
        // normal scale then covers the remaining 0.25 s.
        Time.timeScale = 0;
        Tick(cooldown, 1f);
        Assert.True(cooldown.IsRunning);
        Time.timeScale = 1;
        Tick(cooldown, 0.3f);
        Assert.True(cooldown.IsComplete);
    }

    [Fact]
    public void WeightedRollFollowsWeightsAndModifiers()
    {
        RarityProbabilityChooser chooser = new RarityProbabilityChooser
        {
            probabilities = new List<RarityProbability>
            {
                new RarityProbability { type = Rarity.Common, chance = 3 },
                new RarityProbability { type = Rarity.Epic, chance = 1 },
                new RarityProbability { type = Rarity.Artifact, chance = 0 }
            }
        };
        // Common's chance is 3 / (3 + 1 + 0) = 0.75.
        Assert.Equal(0.75f, chooser.GetChance(Rarity.Common), 3);
        int common = 0;
        for (int i = 0; i < 4000; i++)
        {
            Rarity rolled = chooser.Roll();
            Assert.NotEqual(Rarity.Artifact, rolled);
            if (rolled == Rarity.Common)
                common++;
        }
        // 4000 rolls at 0.75 expect 3000 commons; the range allows 200 either way.
        Assert.InRange(common, 2800, 3200);

        // A modifier on an outcome with no base chance switches it on; a reset switches it off again.
        chooser.probabilities[2].SetChanceModifier(4);
        // A modifier of 4 on the zero-base Artifact gives 4 / (3 + 1 + 4) = 0.5.
        Assert.Equal(0.5f, chooser.GetChance(Rarity.Artifact), 3);
        chooser.ResetChanceModifiers();
        Assert.Equal(0f, chooser.GetChance(Rarity.Artifact));
    }

    [Fact]
    public void DebrisBurstMakesItsPiecesAndGoesAwayWithThem()
    {
        GameObject piece = Make.Prefab("Piece", go =>
        {
            go.Add<SpriteRenderer>(r => r.sprite = Make.Sprite("piece"));
            go.Add<BoxCollider2D>();
            go.Add<Rigidbody2D>();
        });
        DebrisSpawner burst = Make.Prefab<DebrisSpawner>("Burst", go => go.Add<DebrisSpawner>(s =>
        {
            s.debrisObject = piece;
            s.debrisCount = 3;
            s.debrisDuration = 1f;
            s.debrisForce = new Vector2(0, 5);
        }));

        DebrisSpawner spawned = Object.Instantiate(burst);
        // One frame is enough for the burst to spawn its three pieces under itself and push them
        // upward.
        StandIn.Frame();
        Assert.Equal(3, spawned.GetComponentsInChildren<Debris>().Length);
        Assert.True(spawned.GetComponentInChildren<Rigidbody2D>().velocity.y > 0);

        // After 1.5 s, past the 1 s debris duration, the burst destroys itself along with its
        // pieces.
        StandIn.Run(1.5f);
        Assert.True(spawned == null);
    }
}
