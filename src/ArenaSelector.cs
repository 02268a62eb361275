/*
 * Overlay window that shows the loaded character's best arena waves, time and score, and has an
 * Enter button that closes the window and starts the transition to the arena. The values are read
 * from the saved bests each time the window opens. Here the score is shown with plain ToString,
 * with no group separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaSelector : OverlayWindow
{
	private ShadowText wavesClearedText;
	private ShadowText bestTimeText;
	private ShadowText highScoreText;

	private Button enterButton;

	protected override void Awake()
	{
		base.Awake();

		wavesClearedText = windowPanel.Find( "InfoPanel" ).Find( "RightPanel" ).Find( "WavesClearedValueText" ).GetComponent<ShadowText>();
		bestTimeText = windowPanel.Find( "InfoPanel" ).Find( "RightPanel" ).Find( "BestTimeValueText" ).GetComponent<ShadowText>();
		highScoreText = windowPanel.Find( "InfoPanel" ).Find( "RightPanel" ).Find( "HighScoreValueText" ).GetComponent<ShadowText>();

		enterButton = windowPanel.Find( "EnterButton" ).GetComponent<Button>();

		enterButton.onClick.AddListener(EnterButtonClicked);
	}

	private void EnterButtonClicked()
	{
		// The window closes before the transition is asked for.
		SetOpen( false );
		GameManager.Instance.TransitionToArena();
	}

	public override void SetOpen( bool open = true )
	{
		// The text is refreshed only when opening, because closing needs no data.
		if( open )
		{
			wavesClearedText.SetText( MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared.ToString() );
			bestTimeText.SetText( ArenaText.GetTimeString( MemoryCard.LoadedCharacter.bestArenaResults.timeAccumulated ) );
			highScoreText.SetText( MemoryCard.LoadedCharacter.bestArenaResults.score.ToString() );
		}

		base.SetOpen( open );
	}
}
