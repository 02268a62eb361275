/*
 * Opens and closes a Window on a click or the named input button, and mirrors state into the
 * Animator parameters Show, Open, Alert and Hover. Awake subscribes to the window's events: an
 * alert sets Alert. A close from the window's own button runs SetWindowVisible(false), which
 * closes the window, so the window's IsOpen check afterward finds nothing left to do.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowToggleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Window window;
	public TutorialCollectableType tutorialCollectableType;
	public string inputName;

	private Button button;
	private Animator animator;

	private void Awake()
	{
		button = transform.Find( "Button" ).GetComponent<Button>();
		animator = GetComponent<Animator>();

		button.onClick.AddListener( () => {
			OnClick();
		} );
		// The window field must be assigned before this Awake runs.
		window.OnWindowAlert += SetAlertVisible;
		window.OnWindowClosed += () => {
			SetWindowVisible( false );
		};
	}

	private void Update()
	{
		if( Input.GetButtonDown( inputName ) )
			ToggleWindowVisibility();
	}

	private void OnClick()
	{
		ToggleWindowVisibility();
	}

	public void HideInstant()
	{
		SetVisible( false );
		animator.SetTrigger( "HideInstant" );
	}

	public void SetVisible( bool visible = true )
	{
		animator.SetBool( "Show", visible );
	}

	private void SetWindowVisible( bool visible = true )
	{
		animator.SetBool( "Open", visible );
		window.SetOpen( visible );
	}

	private void ToggleWindowVisibility()
	{
		// Reads the window's real state rather than the Open parameter.
		SetWindowVisible( !window.IsOpen() );
	}

	private void SetAlertVisible( bool visible = false )
	{
		if( animator != null )
			animator.SetBool( "Alert", visible );
	}

	private void SetPointerHover( bool pointerHover = true )
	{
		animator.SetBool( "Hover", pointerHover );
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		SetPointerHover( true );
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		SetPointerHover( false );
	}
}
