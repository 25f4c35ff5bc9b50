// Stand-in for Input.Touches: the drag events, which the host raises from a typed drag.
using System;
using UnityEngine;

public class DragInfo {
	public Vector2 pos;

	public DragInfo(Vector2 pos) {
		this.pos = pos;
	}
}

public class IT_Gesture {
	public static event Action<DragInfo> onDraggingStartE;
	public static event Action<DragInfo> onDraggingE;
	public static event Action<DragInfo> onDraggingEndE;

	public static void DraggingStart(DragInfo dragInfo) {
		onDraggingStartE?.Invoke(dragInfo);
	}

	public static void Dragging(DragInfo dragInfo) {
		onDraggingE?.Invoke(dragInfo);
	}

	public static void DraggingEnd(DragInfo dragInfo) {
		onDraggingEndE?.Invoke(dragInfo);
	}
}
