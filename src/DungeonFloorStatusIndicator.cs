/*
 * Shows a dungeon floor's status by swapping the sprite on this object's Image. Awake caches the
 * Image, and SetStatus then looks up the matching sprite in statusSprites, so SetStatus needs
 * Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダンジョンフロアの状態アイコン。
/// </summary>
public class DungeonFloorStatusIndicator : MonoBehaviour
{
    // ダンジョンフロアの種類
    public DungeonFloorType floorType;

    // フロアアイコンの情報をまとめた配列
    public DungeonFloorStatusSprite[] statusSprites;

    // フロアアイコンに使うImageコンポーネント
    private Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    // 現在の状態を設定し、フロアの状態アイコンを更新する
    public void SetStatus(DungeonFloorStatus status)
    {
        // When no entry matches, the Image gets a null sprite.
        image.sprite = GetStatusSprite(status);
    }

    // 該当するステータスアイコン画像のSpriteを取得
    private Sprite GetStatusSprite(DungeonFloorStatus status)
    {
        // This is a linear scan in array order, so if a status appears more than once, the first
        // entry wins.
        foreach(DungeonFloorStatusSprite ss in statusSprites)
        {
            if(ss.status == status)
            {
                return ss.sprite;
            }
        }
        // 該当なし
        return null;
    }
}
