/*
 * Scene singleton, set in Awake so that the last instance to wake wins. It shows dungeon info only
 * in Dungeon, arena info only in Arena, and the quest tracker in Dungeon or Town; any other zone
 * hides all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoneInfo : MonoBehaviour
{
	public static ZoneInfo Instance { get; set; }

	private Transform dungeonInfo;
	private Transform arenaInfo;
	private Transform questTracker;

	private void Awake()
	{
		Instance = this;

		dungeonInfo = transform.Find( "DungeonInfo" );
		arenaInfo = transform.Find( "ArenaInfo" );
		questTracker = transform.Find( "QuestTracker" );
	}

	public void SetZone( Zone zone )
	{
		SetActive( dungeonInfo, zone == Zone.Dungeon );
		SetActive( arenaInfo, zone == Zone.Arena );
		SetActive( questTracker, zone == Zone.Dungeon || zone == Zone.Town );
	}

	private void SetActive( Transform t, bool active = true )
	{
		t.gameObject.SetActive( active );
	}
}
