/*
 * Holds the tk2d UI camera, enlarges its orthographic size for the iPhone 5 layout, reports world
 * units per screen pixel and shakes the camera by rotation.
 */
using UnityEngine;
using DG.Tweening;

public class CameraMain : MonoBehaviour {
	
	public tk2dUICamera tk2dCamera;
	public tk2dCameraAnchor anchorUpperLeft;
	public tk2dCameraAnchor anchorUpperRight;
	public tk2dCameraAnchor anchorLowerLeft;
	public tk2dCameraAnchor anchorLowerRight;

	private static float SHAKE_TIME = 0.4f;
	
	void Awake() {
		// Reads the platform that AppManager sets in its Start; before that, the field holds the
		// enum's default value.
		if(AppManager.getInstance().getPlatform() == Platform.IPHONE_5) {
			tk2dCamera.gameObject.GetComponent<Camera>().orthographicSize = 1.25f;
		}
	}

	public float getOrthographicSize() {
		return tk2dCamera.gameObject.GetComponent<Camera>().orthographicSize;
	}

	public float getOrthographicWidth() {
		// Twice the orthographic size is the full view height in world units, and this divides it
		// by the screen width in pixels, e.g. 1.25*2/640 ≈ 0.0039.
		return tk2dCamera.gameObject.GetComponent<Camera>().orthographicSize*2/Screen.width;
	}

	public float getOrthographicHeight() {
		return tk2dCamera.gameObject.GetComponent<Camera>().orthographicSize*2/Screen.height;
	}
	
	public void Shake() {
		float rand1 = 0.15f;
		float rand2 = 0.2f;
		if(Random.Range(0,2) == 0)
			rand1 = -rand1;
		if(Random.Range(0,2) == 0)
			rand2 = -rand2;
		// Shakes rotation only about z, by up to 90 degrees, for half a second with 20 vibrations.
		transform.DOShakeRotation(0.5f, new Vector3(0, 0, 90), 20, 90, true);
	}
}
