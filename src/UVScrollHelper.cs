/*
 * Scrolls the texture on this object's renderer material by adding scrollSpeed times frame time to
 * its main texture offset every frame; SetScrollSpeed changes the rate and UpdateTexture applies a
 * one-off shift.
 */
using UnityEngine;

public class UVScrollHelper : MonoBehaviour
{
    [SerializeField]
	private Vector2 scrollSpeed = Vector2.zero;
	
	void Update()
    {
		// Zero speed skips the material access entirely.
		if (scrollSpeed.x == 0 && scrollSpeed.y == 0)
			return;

        Vector2 offset = scrollSpeed * Time.deltaTime;
		offset.x %= 1.0f;
		offset.y %= 1.0f;
        
        GetComponent<Renderer>().material.mainTextureOffset =
            GetComponent<Renderer>().material.mainTextureOffset + offset;
	}

    public Vector2 GetScrollSpeed()
    {
        return scrollSpeed;
    }

	public void SetScrollSpeed(float x, float y)
	{
		scrollSpeed = new Vector2(x, y);
	}

	public void UpdateTexture(Vector2 offset)
	{
        GetComponent<Renderer>().material.mainTextureOffset =
            GetComponent<Renderer>().material.mainTextureOffset + offset;
	}
}
