// Stand-in for NGUI's UICamera (the statics the game reads, set by the host when it sends an event)
// and UIDragDropItem (driven by the messages OnDragStart and OnDragEnd; the release goes to
// UICamera.hoveredObject).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	static readonly Dictionary<int, MouseOrTouch> s_Touches = new Dictionary<int, MouseOrTouch>();

	public static Camera mainCamera;
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static int currentTouchID = -1;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;

	/// <summary>
	/// The first UICamera becomes the main and current camera.
	/// </summary>
	void OnEnable()
	{
		Camera cam = GetComponent<Camera>();
		if (mainCamera == null)
			mainCamera = cam;
		if (currentCamera == null)
			currentCamera = cam;
	}

	public static MouseOrTouch GetTouch(int id, bool createIfMissing)
	{
		MouseOrTouch touch;
		if (!s_Touches.TryGetValue(id, out touch) && createIfMissing)
		{
			touch = new MouseOrTouch();
			s_Touches[id] = touch;
		}
		return touch;
	}
}

public class UIDragDropItem : MonoBehaviour
{
	Transform m_Parent;
	Vector3 m_LocalPosition;
	bool m_Dragging;

	/// <summary>
	/// A disabled item does not drag.
	/// </summary>
	void OnDragStart()
	{
		if (!enabled)
			return;
		m_Parent = transform.parent;
		m_LocalPosition = transform.localPosition;
		m_Dragging = true;
	}

	void OnDragEnd()
	{
		if (!m_Dragging)
			return;
		m_Dragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>
	/// Puts the item back under its parent where it was.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		transform.parent = m_Parent;
		transform.localPosition = m_LocalPosition;
	}
}
