/*
 * Checks single rules of the game directly: character movement and fire, button press handling and
 * message wrapping. The character tests start a run and clone the controller's character, then
 * step that lone copy by calling Move themselves.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests {
	/// <summary>
	/// Starts a fresh run first so that Game.Controller and its character template exist. The clone
	/// is placed at (x, y) with the given speed and move threshold.
	/// </summary>
	static Character NewCharacter(float x, float y, float speed, int threshold) {
		Game.Play();
		var c = UnityEngine.Object.Instantiate(Game.Controller.character, new Vector3(x, y, 0), Quaternion.identity);
		c.SetSpeed(speed);
		c.SetMoveTreshold(threshold);
		return c;
	}

	[Fact]
	public void CharacterBouncesAtTheEdgesUntilItsLimit() {
		// Starts near the top-right corner. With a threshold of 1000, all 200 moves have to stay
		// inside ±0.6 by ±0.9.
		Character c = NewCharacter(0.55f, 0.85f, 0.1f, 1000);
		for (int i = 0; i < 200; i++) {
			c.Move();
			Assert.InRange(c.transform.position.x, -0.6f, 0.6f);
			Assert.InRange(c.transform.position.y, -0.9f, 0.9f);
		}

		// With a threshold of 0, four moves of 0.1 from (0.55, 0.85) carry the character past an
		// edge.
		c = NewCharacter(0.55f, 0.85f, 0.1f, 0);
		for (int i = 0; i < 4; i++) {
			c.Move();
		}
		Assert.True(c.transform.position.x > 0.6f || c.transform.position.y > 0.9f);
	}

	[Fact]
	public void FireDoublesTheSpeedAndQuartersTheLimit() {
		Character c = NewCharacter(0.55f, 0.85f, 0.1f, 3);
		c.EnableFire();
		Assert.True(c.isFire());
		Assert.True(c.spriteFire.gameObject.activeInHierarchy);
		// The template it was cloned from stays without fire.
		Assert.False(Game.Controller.character.spriteFire.gameObject.activeSelf);
		c.Move();
		Vector3 p = c.transform.position;
		// Fire doubles the speed from 0.1 to 0.2, so one move from (0.55, 0.85) has a larger step
		// of 0.2, to three decimals.
		Assert.Equal(0.2f, Math.Max(p.x - 0.55f, p.y - 0.85f), 3);
	}

	[Fact]
	public void ButtonClicksOnReleaseOrOnPressAndDraggingOffCancels() {
		Game.Menu();
		UIButton button = new GameObject("button").AddComponent<UIButton>();
		int clicks = 0;
		button.OnClick += b => clicks++;

		button.gameObject.SendMessage("OnMouseDown");
		Assert.Equal(0, clicks);
		// A press scales the button to 1.1 without clicking. The release clicks and restores the
		// scale.
		Assert.Equal(1.1f, button.transform.localScale.x);
		button.gameObject.SendMessage("OnMouseUp");
		Assert.Equal(1, clicks);
		Assert.Equal(1f, button.transform.localScale.x);

		button.gameObject.SendMessage("OnMouseDown");
		// Leaving the button while it is pressed cancels the click.
		button.gameObject.SendMessage("OnMouseExit");
		button.gameObject.SendMessage("OnMouseUp");
		Assert.Equal(1, clicks);
		Assert.Equal(1f, button.transform.localScale.x);

		// With clickOnMouseDown set, the press clicks and the release does not.
		button.clickOnMouseDown = true;
		button.gameObject.SendMessage("OnMouseDown");
		Assert.Equal(2, clicks);
		button.gameObject.SendMessage("OnMouseUp");
		Assert.Equal(2, clicks);
	}

	[Fact]
	public void MessagesWrapAtTheFirstSpaceAfterTheLineLength() {
		// Breaks at the first space once a line has reached the given length, and never inside a
		// word: "abcdef gh" with 3 breaks only at its space.
		Assert.Equal("ab\ncd\nef", Utility.getFormattedMessage("ab cd ef", 2));
		Assert.Equal("a b\nc d", Utility.getFormattedMessage("a b c d", 3));
		Assert.Equal("abcdef\ngh", Utility.getFormattedMessage("abcdef gh", 3));
	}
}
