/*
 * Shows item-pickup notifications and merges repeat pickups into one notification.
 * AddItemCollectionNotification first looks for a live notification whose IsSameType accepts the
 * item, and adds a sub-notification to it. If there is none, it instantiates the prefab as a child
 * of this object and gives it the item. Update prunes destroyed notifications, because Unity
 * objects compare equal to null once they are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCollection : MonoBehaviour
{
    public static ItemCollection Instance { get; private set; }

    public ItemCollectionNotification itemCollectionNotification;

    private List<ItemCollectionNotification> notifications;

    private void Awake()
    {
        // Static access point; whichever instance awoke most recently is the one stored.
        Instance = this;

        notifications = new List<ItemCollectionNotification>();
    }

    private void Update()
    {
        if (notifications.Count > 0)
        {
            notifications.RemoveAll(notification =>
            {
                return notification == null;
            });
        }
    }

    public void AddItemCollectionNotification(Item item, int stackCount)
    {
        foreach (ItemCollectionNotification notification in notifications)
        {
            if (notification.IsSameType(item))
            {
                notification.SpawnSubNotification(stackCount);
                return;
            }
        }

        ItemCollectionNotification itemCollectionNotificationComponent =
            Instantiate(itemCollectionNotification, transform);
        itemCollectionNotificationComponent.SetItem(item, stackCount);

        notifications.Add(itemCollectionNotificationComponent);
    }

    public void AddItemCollectionNotification(Item item)
    {
        AddItemCollectionNotification(item, item.stackCount);
    }
}
