/*
 * A singleton that spawns alerts under its Alerts child and subscribes each alert to its item's
 * state changes, so the alert removes itself once the item becomes Discovered.
 */
using UnityEngine;

public class JournalAlerts : MonoBehaviour
{
    public JournalAlert journalAlert;
    private Transform alertsTransform;

    public static JournalAlerts Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        alertsTransform = transform.Find("Alerts");
    }

    public void AddAlert(JournalCategoryItem journalCategoryItem)
    {
        var journalAlertInstance = Instantiate(journalAlert, alertsTransform);
        journalAlertInstance.SetIconImage(journalCategoryItem.icon);
        journalCategoryItem.OnStateChanged(journalAlertInstance.JournalCategoryItemStateChanged);
    }
}
