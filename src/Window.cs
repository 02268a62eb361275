/*
 * Base for UI windows built on the child path Window/Panel/TopPanel/RightPanel/CloseButton, which
 * Awake resolves before wiring the close button. SetOpen plays a random open or close clip through
 * AudioSourceManager and toggles the Window child. OnWindowAlert and OnWindowClosed let components
 * such as WindowToggleButton react.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Window : MonoBehaviour
{
	public WindowAlertEventHandler OnWindowAlert { set; get; }
	public WindowClosedEventHandler OnWindowClosed { set; get; }

	public RandomAudioClipCollection openSounds;
	public RandomAudioClipCollection closeSounds;

	private Transform window;
	protected Transform windowPanel;
	private Button closeButton;

	/// <summary>
	/// Overrides must call base.Awake, since the fields are set here; a missing child makes the
	/// chained Find calls throw.
	/// </summary>
	protected virtual void Awake()
	{
		window = transform.Find( "Window" );
		windowPanel = window.Find( "Panel" );
		closeButton = windowPanel.Find( "TopPanel" ).Find( "RightPanel" ).Find( "CloseButton" ).GetComponent<Button>();
		closeButton.onClick.AddListener( () => {
			CloseButtonClicked();
		} );
	}

	private void CloseButtonClicked()
	{
		// Listeners are told before the window hides; one that closes it leaves nothing to do.
		WindowClosed();
		if( IsOpen() )
			SetOpen( false );
	}

	public virtual bool IsOpen()
	{
		return window != null && window.gameObject.activeInHierarchy;
	}

	public virtual void SetOpen( bool visible = true )
	{
		// A clip plays on every call, even when the window is already in the requested state.
		AudioSourceManager.Instance.PlayOneShot( visible ? openSounds.GetAudioClip() : closeSounds.GetAudioClip(), 0.2f );
		window.gameObject.SetActive( visible );
	}

	protected void WindowAlert( bool visible )
	{
		if( OnWindowAlert != null )
			OnWindowAlert( visible );
	}

	private void WindowClosed()
	{
		if( OnWindowClosed != null )
			OnWindowClosed();
	}

	protected void EnableCloseButton( bool enable = true )
	{
		closeButton.interactable = enable;
	}
}
