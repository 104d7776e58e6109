// Stand-in for NGUI's NGUITools: AddChild and Destroy.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab under the parent at local position zero, no rotation, scale one.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// Takes a GameObject out of its parent at once, then destroys it at the end of the frame.
	/// </summary>
	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}
}
