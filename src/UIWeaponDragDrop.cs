/*
 * Drag item for an unlocked weapon. Dropping it on a weapon slot assigns the weapon there; any
 * other drop uses the base behaviour.
 */
using UnityEngine;

public class UIWeaponDragDrop : UIDragDropItem
{
	private TBWeapon tbWeapon;

	public void SetTBWeapon(TBWeapon tbWeapon)
	{
		this.tbWeapon = tbWeapon;
		if (DataObject.Instance.IsOpenWeapon(tbWeapon.id))
		{
			// A locked weapon's drag component is disabled, so it cannot be dragged.
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}

	public TBWeapon GetTBWeapon()
	{
		return tbWeapon;
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (surface != null)
		{
			UIWeaponBase comp = surface.GetComponent<UIWeaponBase>();
			if (comp != null)
			{
				// The event goes out before the new assignment, so listeners can clear the
				// weapon's earlier placement first.
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.REMOVE_UIBODY_WEAPON, new MyEventData(tbWeapon.id));
				// Only indexes 1 to 3 are saved as the body's last weapon; any other index still
				// changes the sprite.
				if (comp.GetIndex() == 1)
				{
					DataObject.Instance.SetLastWeapon1(comp.GetBody().id, tbWeapon.id);
				}
				else if (comp.GetIndex() == 2)
				{
					DataObject.Instance.SetLastWeapon2(comp.GetBody().id, tbWeapon.id);
				}
				else if (comp.GetIndex() == 3)
				{
					DataObject.Instance.SetLastWeapon3(comp.GetBody().id, tbWeapon.id);
				}
				comp.SetWeapon(tbWeapon);
				// The dragged copy is destroyed and the base release is skipped once the slot has
				// taken the weapon.
				NGUITools.Destroy(gameObject);
				return;
			}
		}

		base.OnDragDropRelease(surface);
	}
}
