/*
 * While the player's CircleCollider2D is inside the trigger, the scene's shared Message panel
 * shows this sign's text, and it hides again on exit. The messageVisible flag turns repeated
 * enters or exits into no-ops, so the panel hears about each change only once. A scene without a
 * panel is tolerated.
 */
using UnityEngine;

public class Sign : MonoBehaviour
{
    public string message;
    private bool messageVisible;
    private Message messagePanel;

    private void Awake()
    {
        messagePanel = FindObjectOfType<Message>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Player.IsMyCollider(collision, typeof(CircleCollider2D)))
        {
            ShowMessage();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Player.IsMyCollider(collision, typeof(CircleCollider2D)))
        {
            HideMessage();
        }
    }

    private void ShowMessage()
    {
        if (!messageVisible)
        {
            messageVisible = true;

            if (messagePanel != null)
            {
                messagePanel.ShowMessage(message);
            }
        }
    }

    private void HideMessage()
    {
        if (messageVisible)
        {
            messageVisible = false;

            if (messagePanel != null)
            {
                messagePanel.HideMessage();
            }
        }
    }
}
