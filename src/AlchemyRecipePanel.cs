/*
 * Displays a recipe as one progress bar per required item, each filled by the player's stack count
 * against the required count. The recipe button is enabled only when the inventory holds the whole
 * recipe, and an optional message overlay can be shown. Awake looks up the child panels that the
 * other methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlchemyRecipePanel : MonoBehaviour
{
    public ProgressBarItem progressBarItem;

    Transform recipePanel;
    protected Transform messagePanel;
    ShadowText messageText;
    Button button;
    AlchemyRecipePanelButtonClicked onClicked;

    protected virtual void Awake()
    {
        recipePanel = transform.Find("RecipePanel");
        messagePanel = transform.Find("MessagePanel");
        messageText = messagePanel.Find("MessageText").GetComponent<ShadowText>();
        button = transform.Find("RecipeButton").GetComponent<Button>();
        // The lambda reads the field at click time, so handlers added later through OnClicked
        // still fire; with none registered, a click does nothing.
        button.onClick.AddListener(() => onClicked?.Invoke());
    }

    private void ClearRecipePanel()
    {
        foreach (Transform child in recipePanel)
            Destroy(child.gameObject);
    }

    public void OnClicked(AlchemyRecipePanelButtonClicked onClicked)
    {
        // Handlers accumulate, so registering the same one twice makes it run twice per click.
        this.onClicked += onClicked;
    }

    public void SetRecipe(Item[] recipeItems, Player player)
    {
        // Old bars are removed first so that repeated calls replace the rows rather than append to
        // them.
        ClearRecipePanel();
        foreach (Item item in recipeItems)
        {

            ProgressBarItem progressBarItem = Instantiate(this.progressBarItem, recipePanel);
            progressBarItem.SetItem(item);
            progressBarItem.SetValues(player.GetInventoryStackCount(item), item.stackCount);
        }
        button.interactable = player.InventoryContains(recipeItems);
    }
    public void ShowMessagePanel(bool show = true, string message = null)
    {
        messagePanel.gameObject.SetActive(show);
        // A null message keeps the previous text.
        if (show && message != null)
        {
            messageText.SetText(message);
        }
    }
}
