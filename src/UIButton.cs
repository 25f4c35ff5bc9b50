/*
 * Turns presses on a collider into OnClick events. It enlarges the button while pressed and plays
 * the pop sound on each click.
 */
using UnityEngine;

public class UIButton : MonoBehaviour {

	public delegate void OnClickEvent(UIButton button);
	public event OnClickEvent OnClick;
	
	public tk2dSprite spriteIcon;
	public tk2dSprite spriteBackground;
	public int clickSound;					// clicked sound if there is any
	public bool clickOnMouseDown; 			// if there is no mouse up needed / drag or release
	private bool isPressed = false;
	

	void ProcessClick() {
		ResetButton();
		SoundManager.getInstance().PlayPop();
		if(OnClick != null)
			OnClick(this);
		
	}
	
	void OnMouseDown() {
		// Ignores a second mouse down while the button is already pressed.
		if(isPressed) return;
		
		isPressed = true;
		transform.localScale = new Vector3(1.1F, 1.1F, 1.0F);
		// In mouse-down mode, the click fires at once and the press state is cleared, so the
		// following mouse up does nothing.
		if(clickOnMouseDown) {
			isPressed = false;
			ProcessClick();
		}
	}
	
	void ResetButton() {
		transform.localScale = Vector3.one;
	}
	
	void OnMouseUp() {
		if(clickOnMouseDown) return;
		
		if(isPressed) {
			isPressed = false;
			ProcessClick();
		}
	}
	
	void OnMouseExit() {
		// Moving off the button cancels the press: the later mouse up finds isPressed false and
		// sends no click.
		if(isPressed == false) return;
		
		isPressed = false;
		ResetButton();
	}
}
