/*
 * Animated "+N" label whose text is drawn twice, once in a back layer and once in a front layer
 * nested under it. The main notification subclasses this class and parents new labels under
 * TextTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCollectionSubNotification : MonoBehaviour
{
    private Text textBack;
    private Text textFront;

    protected int stackCount;

    protected Animator animator;

    protected Transform TextTransform
    {
        get
        {
            return textBack.transform;
        }
    }

    protected virtual void Awake()
    {
        textBack = transform.Find("TextBack").GetComponent<Text>();
        textFront = textBack.transform.Find("TextFront").GetComponent<Text>();

        animator = GetComponent<Animator>();
    }

    public void SetOffsetScaleAndSpeed(float offset, float speed, Vector3 scale)
    {
        // The offset is added to the label's laid-out position, so it shifts the label sideways
        // from where the prefab placed it.
        textBack.rectTransform.anchoredPosition += Vector2.right * offset;
        animator.SetFloat("Speed", speed);
        transform.localScale = scale;
    }

    public void SetStackCount(int stackCount)
    {
        this.stackCount = stackCount;
        SetText($"+{stackCount}");
    }

    protected void SetTextVisible(bool visible = true)
    {
        TextTransform.gameObject.SetActive(visible);
    }

    protected void Destroy()
    {
        Destroy(gameObject);
    }

    private void SetText(string text)
    {
        textBack.text = text;
        // Both layers get the same string so that they stay aligned.
        textFront.text = text;
    }
}
