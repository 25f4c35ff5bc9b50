/*
 * Drives the player's avatar. Reset picks a face for the chosen gender and restores the transform.
 * Move is called repeatedly to step the avatar along one axis at a time and bounce it off the
 * SceneController bounds, and a trigger collision raises OnCollide for listeners. EnableFire
 * speeds the avatar up, and ShowDead swaps in the dead face, turns off the collider and spins the
 * body.
 */
using UnityEngine;
using DG.Tweening;

public class Character : MonoBehaviour {
	
	public tk2dSprite spriteFace;
	public tk2dSprite spriteFire;
	private bool fire = false;
	public static float WIDTH = 0.25f;
	public static float HEIGHT = 0.3f;

	private float speed = 0.005f;
	private bool right = true;
	private bool up = true;
	/// <summary>
	/// Counts bounces off the bounds; once it reaches moveThreshold, Move stops checking the
	/// bounds.
	/// </summary>
	private int moveCounter;
	private int moveThreshold;

	public delegate void OnCollideEvent();
	public event OnCollideEvent OnCollide;

	public void Reset() {
		if (GameManager.getInstance ().getGender () == Gender.BOY) {
			spriteFace.SetSprite ("Boy Me " + Random.Range (1, 4));
		} else {
			spriteFace.SetSprite ("Girl Me " + Random.Range (1, 4));
		}

		if(gameObject.GetComponent<Collider>() != null)
			gameObject.GetComponent<Collider>().enabled = true;
		fire = false;
		transform.localScale = Vector3.one;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		// Only the bounce count is cleared here; speed, moveThreshold and the direction flags keep
		// their current values.
		moveCounter = 0;
	}

	public void ShowDead(Gender gender) {
		spriteFace.SetSprite("Dead");
		gameObject.GetComponent<Collider>().enabled = false;

		// Gives 450 to 539 degrees, negated half the time, so the body turns more than a full
		// circle in either direction.
		int rotation = Random.Range(0,90) + 450;
		if(Random.Range(0,2) == 0)
			rotation = -rotation;
		transform.DORotate(new Vector3(0, 0, rotation), 1, RotateMode.Fast).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Doubles the speed and quarters the bounce limit, rounded down by integer division.
	/// </summary>
	public void EnableFire() {
		fire = true;
		speed = speed * 2;
		moveThreshold = moveThreshold / 4;
		spriteFire.gameObject.SetActive(true);
	}

	public bool isFire() {
		return fire;
	}
	
	public void OnMouseDown() {
		transform.localScale = new Vector3(1.1F, 1.1F, 1.0F);
	}
	
	void OnMouseUp() {
		transform.localScale = Vector3.one;
	}
	
	void OnTriggerEnter(Collider col) {
		if(OnCollide != null)
			OnCollide();
	}

	public void Move() {
		try {
			float moveX = speed;
			float moveY = speed;
			if(!right)
				moveX = - moveX;
			if(!up) 
				moveY = -moveY;

			// Each step moves along just one axis, picked at random.
			if(Random.Range(0,2) == 0) {
				moveX = 0;
			} else {
				moveY = 0;
			}
			
			// Once past the threshold, no edge test runs, so the avatar keeps going in its current
			// direction and can leave the bounds.
			if(moveCounter < moveThreshold) {
				if(moveX > 0) {
					if(transform.position.x + moveX > SceneController.WIDTH) {
						moveX = -moveX;
						right = false;
						moveCounter++;
					}
				} 
				
				else if(moveX < 0 ) {
					if(transform.position.x + moveX < -SceneController.WIDTH) {
						moveX = -moveX;
						right = true;
						moveCounter++;
					}
				}
				
				if(moveY > 0 ) {
					if(transform.position.y + moveY > SceneController.HEIGHT) {
						moveY = -moveY;
						up = false;
						moveCounter++;
					}
				} 
				
				else if(moveY < 0 ) {
					if(transform.position.y + moveY < -SceneController.HEIGHT) {
						moveY = -moveY;
						up = true;
						moveCounter++;
					}
				}
			}
			transform.position = new Vector3(transform.position.x + moveX, transform.position.y + moveY, transform.position.z);
		} catch (System.Exception e) {
			Debug.LogError("Character Move encountered exception: "+e);
		}
   
	}

	public void SetSpeed(float speed) {
		this.speed = speed;
	}

	public void SetMoveTreshold(int threshold) {
		this.moveThreshold = threshold;
	}

	private void Destroy() {
		if(gameObject != null)
			Destroy(gameObject);
	}
}
