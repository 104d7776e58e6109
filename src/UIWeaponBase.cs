/*
 * Holds a body, weapon and slot index for one weapon slot and shows the weapon's sprite. The index
 * defaults to 1.
 */
using UnityEngine;

public class UIWeaponBase : MonoBehaviour
{
	[SerializeField]
	private UISprite sprite;

	private TBBody tbBody;
	private TBWeapon tbWeapon;
	private int idx = 1;

	public void SetBody(TBBody tbBody)
	{
		this.tbBody = tbBody;
	}

	public TBBody GetBody()
	{
		return tbBody;
	}

	public void SetWeapon(TBWeapon tbWeapon)
	{
		this.tbWeapon = tbWeapon;
		sprite.spriteName = tbWeapon.GetSprite();
	}

	public TBWeapon GetWeapon()
	{
		return tbWeapon;
	}

	public void SetIndex(int index)
	{
		this.idx = index;
	}

	public int GetIndex()
	{
		return this.idx;
	}

	public void ClearWeapon()
	{
		// Only the sprite is reset; the stored tbWeapon stays as it was.
		sprite.spriteName = "box_fill";
	}
}
