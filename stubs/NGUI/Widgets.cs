// Stand-in for NGUI's widgets and containers: UIRoot, UIWidget, UILabel, UISprite, UIProgressBar,
// UIScrollView, UIGrid and UIDragScrollView. Nothing is drawn; each keeps what the game sets.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static readonly List<UIRoot> s_List = new List<UIRoot>();

	public int manualHeight = 720;

	/// <summary>
	/// The enabled roots.
	/// </summary>
	public static List<UIRoot> list
	{
		get
		{
			s_List.RemoveAll(r => r == null);
			return s_List;
		}
	}

	void OnEnable()
	{
		s_List.Add(this);
		Update();
	}

	/// <summary>
	/// As in NGUI, the root scales its transform so that manualHeight pixels span two world units.
	/// </summary>
	void Update()
	{
		transform.localScale = Vector3.one * (2f / manualHeight);
	}

	void OnDisable() { s_List.Remove(this); }
}

public class UIWidget : MonoBehaviour
{
	public int height = 100;

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// The UIRoot above this widget.
	/// </summary>
	public UIRoot root
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIRoot r = t.GetComponent<UIRoot>();
				if (r != null)
					return r;
			}
			return null;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Nothing scrolls here, so the view is always at its start.
	/// </summary>
	public void ResetPosition()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	/// <summary>
	/// Lays the active children out in a row, cellWidth apart.
	/// </summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
				child.localPosition = new Vector3(cellWidth * i++, 0f, 0f);
		}
	}
}
