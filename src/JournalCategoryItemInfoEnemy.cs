/*
 * A detail panel for an enemy entry. Awake finds four icon images and four stat bars under the
 * left and right panels, and SetEnemy fills all of them from the entry's enemyDescriptor.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalCategoryItemInfoEnemy : JournalCategoryItemInfo
{
    /// <summary>
    /// Sprites that SetEnemy puts into the movement-type and ability-type icon images.
    /// </summary>
    public Sprite walkerIcon;
    public Sprite flyerIcon;
    public Sprite meleeIcon;
    public Sprite projectileIcon;
    /// <summary>
    /// The first four image fields are swapped or toggled by SetEnemy, while the stat bars get
    /// marker counts.
    /// </summary>
    private Image abilityTypeIconImage;
    private Image movementTypeIconImage;
    private Image armoredIconImage;
    private Image abilityIconImage;
    private JournalCategoryItemInfoEnemyStats healthStats;
    private JournalCategoryItemInfoEnemyStats damageStats;
    private JournalCategoryItemInfoEnemyStats abilitySpeedStats;
    private JournalCategoryItemInfoEnemyStats movementSpeedStats;

    protected override void Awake()
    {
        base.Awake();
        var iconPanel = LeftPanel.Find("IconPanel");
        var statsPanel = RightPanel.Find("StatsPanel");
        abilityTypeIconImage = iconPanel.Find("AbilityTypeIconImage").GetComponent<Image>();
        movementTypeIconImage = iconPanel.Find("MovementTypeIconImage").GetComponent<Image>();
        armoredIconImage = iconPanel.Find("ArmoredIconImage").GetComponent<Image>();
        abilityIconImage = iconPanel.Find("AbilityIconImage").GetComponent<Image>();
        healthStats = statsPanel.Find("HealthStats").GetComponent<JournalCategoryItemInfoEnemyStats>();
        damageStats = statsPanel.Find("DamageStats").GetComponent<JournalCategoryItemInfoEnemyStats>();
        abilitySpeedStats = statsPanel.Find("AbilitySpeedStats").GetComponent<JournalCategoryItemInfoEnemyStats>();
        movementSpeedStats = statsPanel.Find("MovementSpeedStats").GetComponent<JournalCategoryItemInfoEnemyStats>();
    }

    public void SetEnemy(JournalCategoryItemEnemy journalCategoryItemEnemy)
    {
        // Every field is rewritten on each call, so nothing from the previously shown enemy is
        // left on screen.
        iconImage.sprite = journalCategoryItemEnemy.icon;
        nameText.SetText(journalCategoryItemEnemy.enemyDescriptor.archtype.ToEnemyName().ToString());
        // Each stat bar shows the marker count that ToMarkerCount gives for the descriptor value.
        // A count outside a bar's range leaves that bar showing what it showed before.
        healthStats.SetStatMarkerCount(journalCategoryItemEnemy.enemyDescriptor.health.ToMarkerCount());
        damageStats.SetStatMarkerCount(journalCategoryItemEnemy.enemyDescriptor.damageDealt.ToMarkerCount());
        abilitySpeedStats.SetStatMarkerCount(journalCategoryItemEnemy.enemyDescriptor.abilitySpeed.ToMarkerCount());
        movementSpeedStats.SetStatMarkerCount(journalCategoryItemEnemy.enemyDescriptor.movementSpeed.ToMarkerCount());
        // The armored icon appears only when damage received is low.
        armoredIconImage.gameObject.SetActive(journalCategoryItemEnemy.enemyDescriptor.damageRecieved == EnemyArchtypeValue.low);
        SetAbilityIcon(journalCategoryItemEnemy.enemyDescriptor.abilities);
        // Any movement type other than Walker shows the flyer icon, and any ability type other
        // than Melee shows the projectile icon.
        movementTypeIconImage.sprite = journalCategoryItemEnemy.enemyDescriptor.movementType == EnemyType.Walker ? walkerIcon : flyerIcon;
        abilityTypeIconImage.sprite = journalCategoryItemEnemy.enemyDescriptor.abilityType == EnemyAttackType.Melee ? meleeIcon : projectileIcon;
    }

    private void SetAbilityIcon(Ability[] abilities)
    {
        // Only the first ability's icon is shown; a null or empty array hides the ability icon.
        var hasAbilities = (abilities != null && abilities.Length > 0);
        abilityIconImage.gameObject.SetActive(hasAbilities);
        if (hasAbilities)
        {
            abilityIconImage.sprite = abilities[0].icon;
        }
    }
}
