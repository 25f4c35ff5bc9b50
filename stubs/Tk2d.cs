// Stand-in for 2D Toolkit: sprites keep the name of the sprite they show (the art is not drawn),
// text meshes keep their text and colour, and camera anchors keep their object on their corner of
// the camera's view. Only the members that the game and its start call.
using UnityEngine;

public class tk2dSprite : Component {
	public string spriteName;

	public void SetSprite(string name) {
		spriteName = name;
	}
}

public class tk2dTextMesh : Component {
	public string text;
	public Color color = Color.white;
}

public class tk2dUICamera : Component {
}

/// <summary>
/// corner is the viewport point to keep to: (0, 0) lower left, (1, 1) upper right.
/// </summary>
public class tk2dCameraAnchor : MonoBehaviour {
	public Camera AnchorCamera;
	public Vector2 corner;

	void Start() {
		Update();
	}

	void Update() {
		transform.position = AnchorCamera.ScreenToWorldPoint(new Vector3(corner.x * Screen.width, corner.y * Screen.height, -AnchorCamera.transform.position.z));
	}
}
