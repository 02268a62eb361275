/*
 * Drives the player info panel. Name, health and experience are re-read from the Player every
 * frame. The level text changes only when the Player raises its level-changed callback, which
 * Awake registers.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    private Player player;
    private ShadowText nameText;
    private ShadowText levelText;
    private ProgressBarText healthBar;
    private ProgressBarText experienceBar;
    private Animator animator;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        // The level text is set only through this callback, so it stays as authored until the
        // first level change fires.
        player.OnLevelChanged(PlayerLevelChanged);
        var panel = transform.Find("Panel");
        var textPanel = panel.Find("TextPanel");
        nameText = textPanel.Find("NameText").GetComponent<ShadowText>();
        levelText = textPanel.Find("LevelPanel").Find("LevelText").GetComponent<ShadowText>();
        healthBar = panel.Find("Health").GetComponent<ProgressBarText>();
        experienceBar = panel.Find("Experience").GetComponent<ProgressBarText>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        nameText.SetText(player.playerName.ToString());
        healthBar.SetPercent(player.HealthPercent);
        // Shows the current and total values, for example "45 / 100". The bar's fill comes
        // separately from HealthPercent.
        healthBar.SetText(string.Format("{0} / {1}", player.currentHealth, player.TotalHealth));
        experienceBar.SetPercent(player.ExperiencePercent);
        experienceBar.SetText(string.Format("{0} / {1}", player.currentExperience, player.ExperienceRequiredToLevel));
    }

    private void PlayerLevelChanged(int level)
    {
        levelText.SetText(level.ToString());
    }

    /// <summary>
    /// Visibility goes through the Animator's "Open" bool rather than activating the GameObject, so
    /// Update keeps running while the panel is hidden.
    /// </summary>
    public void SetVisible(bool visible = true)
    {
        animator.SetBool("Open", visible);
    }
}
