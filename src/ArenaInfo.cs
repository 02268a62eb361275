/*
 * Arena HUD holding four value panels found by name under Window/Panel: current wave, best wave,
 * current time and total time. The best wave is compared against the loaded character's saved
 * arena results. Times are truncated to whole numbers and formatted by ArenaText.GetTimeString.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaInfo : MonoBehaviour {
    private ArenaInfoPanel waveInfo;
    private ArenaInfoPanel bestWaveInfo;
    private ArenaInfoPanel timeInfo;
    private ArenaInfoPanel totalTimeInfo;

    private void Awake() {
        waveInfo = FindInfoPanel("Wave");
        bestWaveInfo = FindInfoPanel("BestWave");
        timeInfo = FindInfoPanel("Time");
        totalTimeInfo = FindInfoPanel("TotalTime");
    }

    private ArenaInfoPanel FindInfoPanel(string panelName) {
        // For example, "Wave" resolves to the child named WaveInfoPanel.
        return transform.Find("Window").Find("Panel").Find(string.Format("{0}InfoPanel", panelName)).GetComponent<ArenaInfoPanel>();
    }

    public void Reset() {
        SetWave(0);
        // Passes the stored best, which SetWave shows as it is not below the record.
        SetWave(MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared, true);
        SetTime(0);
        SetTime(0, true);
    }

    public void SetWave(int wave, bool best = false) {
        if (best == false) {
            waveInfo.SetValue(wave);
        } else {
            // Best only moves when the new wave reaches the saved record.
            if (wave >= MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared) {
                bestWaveInfo.SetValue(wave);
            }
        }
    }

    public void SetTime(float time, bool total = false) {
        if (total == false) {
            // The cast truncates, so 59.9 is passed as 59.
            timeInfo.SetValue((int) time, ArenaText.GetTimeString);
        } else {
            totalTimeInfo.SetValue((int) time, ArenaText.GetTimeString);
        }
    }

}
