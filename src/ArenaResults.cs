/*
 * Runs the end-of-arena results panel. Awake finds every entry, the reward display and both
 * buttons by fixed child names, and wires each button to a coroutine that closes the panel and
 * then calls its registered handler. Show locks the buttons, waits for the open animation and
 * fills the best column from the loaded character's saved bests. Then, for waves, time and score
 * in turn, it counts the current value up, and when that value beats the shown best it writes the
 * new best into the character and animates the best entry. Reward coins and the buttons come last.
 * Closing clears the current column, so each Show starts from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaResults : MonoBehaviour
{
	/// <summary>
	/// Seconds of pause after the best column is filled, and again after each counting animation.
	/// </summary>
	public float resultsDelay;

	private ArenaResultsEntry wavesClearedText;
	private ArenaResultsEntry timeAccumulatedText;
	private ArenaResultsEntry scoreText;

	private ArenaResultsEntry mostWavesText;
	private ArenaResultsEntry bestTimeText;
	private ArenaResultsEntry highScoreText;

	private PriceCoinDisplay rewardCoins;
	
	private Button retryButton;
	private Button leaveButton;

	private Animator animator;

	/// <summary>
	/// Combined with += by OnRetryButtonClicked. While nothing is registered it stays null, and a
	/// click does nothing.
	/// </summary>
	private ArenaButtonClickedEventHandler onRetryButtonClicked;
	private ArenaButtonClickedEventHandler onLeaveButtonClicked;

	private void Awake()
	{
		Transform panelTransform = transform.Find( "Window" ).Find( "Panel" );
		Transform currentResultsTransform = panelTransform.Find( "CurrentResultsPanel" ).Find( "RightPanel" );
		Transform bestResultsTransform = panelTransform.Find( "BestResultsPanel" ).Find( "RightPanel" );
		Transform buttonsTransform = panelTransform.Find( "ButtonPanel" );

		wavesClearedText = currentResultsTransform.Find( "WavesClearedTextPanel" ).GetComponent<ArenaResultsEntry>();
		timeAccumulatedText = currentResultsTransform.Find( "TimeAccumulatedTextPanel" ).GetComponent<ArenaResultsEntry>();
		scoreText = currentResultsTransform.Find( "ScoreTextPanel" ).GetComponent<ArenaResultsEntry>();

		mostWavesText = bestResultsTransform.Find( "MostWavesTextPanel" ).GetComponent<ArenaResultsEntry>();
		bestTimeText = bestResultsTransform.Find( "BestTimeTextPanel" ).GetComponent<ArenaResultsEntry>();
		highScoreText = bestResultsTransform.Find( "HighScoreTextPanel" ).GetComponent<ArenaResultsEntry>();

		rewardCoins = panelTransform.Find( "RewardPanel" ).Find( "RewardCoins" ).GetComponent<PriceCoinDisplay>();

		retryButton = buttonsTransform.Find( "RetryButton" ).GetComponent<Button>();
		leaveButton = buttonsTransform.Find( "LeaveButton" ).GetComponent<Button>();

		animator = GetComponent<Animator>();

		// The lambdas read the handler fields when the click happens, so handlers registered after
		// Awake are still called.
		retryButton.onClick.AddListener( () => { StartCoroutine( OnButtonClicked( onRetryButtonClicked ) ); } );
		leaveButton.onClick.AddListener( () => { StartCoroutine( OnButtonClicked( onLeaveButtonClicked ) ); } );
	}

	public IEnumerator Show( ArenaResultsInfo arenaResultsInfo, int rewardCoins )
	{
		// The buttons stay locked for the whole sequence, so a click cannot close the panel in the
		// middle of a count.
		retryButton.interactable = false;
		leaveButton.interactable = false;

		yield return StartCoroutine( WaitForSetOpen() );

		// The best entries are set at once, without animation, so the comparisons in
		// UpdateResultsEntry check against the saved bests.
		mostWavesText.SetValue( MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared );
		bestTimeText.SetValue( MemoryCard.LoadedCharacter.bestArenaResults.timeAccumulated, ArenaText.GetTimeString );
		highScoreText.SetValue( MemoryCard.LoadedCharacter.bestArenaResults.score, GetScoreString );

		yield return new WaitForSeconds( resultsDelay );

		yield return StartCoroutine( UpdateResultsEntry
		(
			wavesClearedText,
			mostWavesText,
			arenaResultsInfo.wavesCleared,
			() => { MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared = arenaResultsInfo.wavesCleared; }
		) );

		yield return StartCoroutine( UpdateResultsEntry
		(
			timeAccumulatedText,
			bestTimeText,
			arenaResultsInfo.timeAccumulated,
			() => { MemoryCard.LoadedCharacter.bestArenaResults.timeAccumulated = arenaResultsInfo.timeAccumulated; },
			ArenaText.GetTimeString
		) );

		yield return StartCoroutine( UpdateResultsEntry
		(
			scoreText,
			highScoreText,
			arenaResultsInfo.score,
			() => { MemoryCard.LoadedCharacter.bestArenaResults.score = arenaResultsInfo.score; },
			GetScoreString
		) );

		// The rainbow animation plays only for a positive reward.
		animator.SetBool( "RewardRainbow", rewardCoins > 0 );
		this.rewardCoins.SetValue( rewardCoins );

		retryButton.interactable = true;
		leaveButton.interactable = true;
	}

	public IEnumerator UpdateResultsEntry
	(
		ArenaResultsEntry arenaResultEntry,
		ArenaResultsEntry bestArenaResultEntry,
		int value,
		Action saveBestArenaResultEntry,
		Func<int, string> stringFormatter = null
	)
	{
		// A value of zero or less skips both the count and the best check, so the entry keeps its
		// cleared value of 0.
		if( value > 0 )
		{
			yield return StartCoroutine( arenaResultEntry.WaitForSetValue( value, stringFormatter ) );
			yield return new WaitForSeconds( resultsDelay );

			// Strictly greater, so a tie keeps the old best with no alert. For example, 5 waves
			// against a best of 3: the current entry counts to 5, the character's best becomes 5,
			// the alert shows and the best entry counts from 3 to 5.
			if( value > bestArenaResultEntry.GetValue() )
			{
				// The character's best is written before the best entry starts to animate.
				saveBestArenaResultEntry.Invoke();

				bestArenaResultEntry.SetAlertVisible();
				yield return StartCoroutine( bestArenaResultEntry.WaitForSetValue( value, stringFormatter ) );
				yield return new WaitForSeconds( resultsDelay );
			}
		}
	}

	private IEnumerator WaitForSetOpen( bool open = true )
	{
		yield return StartCoroutine( animator.WaitForBool( "Open", "Close", open ) );
	}

	private IEnumerator Close()
	{
		yield return StartCoroutine( WaitForSetOpen( false ) );
		// Runs after the close animation finishes, so the reset is never seen on screen.
		ClearCurrentResults();
	}

	private IEnumerator OnButtonClicked( ArenaButtonClickedEventHandler onArenaButtonClicked )
	{
		// With no handler registered, the click is ignored and the panel stays open with its
		// buttons enabled.
		if( onArenaButtonClicked != null )
		{
			// One click closes; the buttons wait for the next Show.
			retryButton.interactable = false;
			leaveButton.interactable = false;
			yield return StartCoroutine( Close() );
			// The handler runs only after the panel has fully closed.
			onArenaButtonClicked();
		}
	}

	public void OnRetryButtonClicked( ArenaButtonClickedEventHandler onRetryButtonClicked )
	{
		this.onRetryButtonClicked += onRetryButtonClicked;
	}

	public void OnLeaveButtonClicked( ArenaButtonClickedEventHandler onLeaveButtonClicked )
	{
		this.onLeaveButtonClicked += onLeaveButtonClicked;
	}

	/// <summary>
	/// Resets only the current column, the alerts and the reward. The best column keeps its numbers
	/// until the next Show overwrites them.
	/// </summary>
	public void ClearCurrentResults()
	{
		wavesClearedText.SetValue( 0 );
		timeAccumulatedText.SetValue( 0 );
		scoreText.SetValue( 0 );

		mostWavesText.SetAlertVisible( false );
		bestTimeText.SetAlertVisible( false );
		highScoreText.SetAlertVisible( false );

		rewardCoins.SetValue( 0 );

		animator.SetBool( "RewardRainbow", false );
	}

	private string GetScoreString( int score )
	{
		// "n0" adds group separators and no decimals. For example, 12345 becomes "12,345" in a
		// culture that uses commas.
		return string.Format( "{0:n0}", score );
	}

	private void PlaySound( AudioClip audioClip )
	{
		AudioSourceManager.Instance.PlayOneShot( audioClip, 0.2f );
	}
}
