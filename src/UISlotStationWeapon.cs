/*
 * Shows one weapon in the station, either unlocked with level, attack and upgrade icon, or locked
 * and dimmed. Clicking buys the next level or unlocks the weapon for coins. SetData must run
 * before Start, since Start reads m_DataWeapon. A failed payment shows an OK popup.
 */
using UnityEngine;

public class UISlotStationWeapon : MonoBehaviour
{
	[SerializeField]
	private UILabel m_TxtLevel;
	[SerializeField]
	private UILabel m_TxtPrice;
	[SerializeField]
	private UISprite m_Weapon;
	[SerializeField]
	private UISprite m_Lock;
	[SerializeField]
	private UISprite m_Upgrade;
	[SerializeField]
	private UISprite m_Dim;
	[SerializeField]
	private UILabel m_TxtLbAtk;
	[SerializeField]
	private UILabel m_TxtAtk;
	private TBWeapon m_DataWeapon;

	void Start()
	{
		// The level is read even while locked, because the unlock price shown below is GetPrice at
		// that stored level.
		int nLevel = DataObject.Instance.GetWeaponLevel(m_DataWeapon.id);

		if (DataObject.Instance.IsOpenWeapon(m_DataWeapon.id))
		{
			m_Lock.gameObject.SetActive(false);
			m_Upgrade.gameObject.SetActive(true);
			m_Dim.gameObject.SetActive(false);
			m_TxtLevel.text = "" + nLevel;
			m_TxtAtk.text = "" + m_DataWeapon.GetDamage(nLevel);

			// A weapon whose damage_up is 0 cannot be upgraded, so its upgrade icon is hidden;
			// OnClickWeapon returns early for the same case.
			if (m_DataWeapon.damage_up == 0)
			{
				m_Upgrade.gameObject.SetActive(false);
			}
		}
		else
		{
			m_Lock.gameObject.SetActive(true);
			m_Upgrade.gameObject.SetActive(false);
			m_Dim.gameObject.SetActive(true);
			m_TxtLevel.gameObject.SetActive(false);
			m_TxtAtk.gameObject.SetActive(false);
		}
		m_TxtPrice.text = "" + m_DataWeapon.GetPrice(nLevel);
		m_Weapon.spriteName = m_DataWeapon.GetSprite();

		// For TYPE_C and TYPE_MG weapons the GetDamage value is labelled as a time rather than
		// attack.
		if (m_DataWeapon.type == TBWeapon.TYPE_C || m_DataWeapon.type == TBWeapon.TYPE_MG)
		{
			m_TxtLbAtk.text = "Time";
		}
		else
		{
			m_TxtLbAtk.text = "Atk";
		}
	}

	public void SetData(TBWeapon data)
	{
		m_DataWeapon = data;
	}

	public void OnClickWeapon()
	{
		if (DataObject.Instance.IsOpenWeapon(m_DataWeapon.id))
		{
			// 무기를 클릭해서 바로 레벨을 올린다.
			if (m_DataWeapon.damage_up == 0)
			{
				return;
			}
			int nLevel = DataObject.Instance.GetWeaponLevel(m_DataWeapon.id);
			// The price charged is the one for the current level; after a successful payment the
			// level goes up by one and the labels show the new level's price and value. For
			// example, paying GetPrice(2) at level 2 moves the weapon to level 3, and GetPrice(3)
			// is shown next.
			if (DataObject.Instance.UseCoin(m_DataWeapon.GetPrice(nLevel)))
			{
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.DISP_UPDATE_COIN, new MyEventData());
				nLevel++;
				DataObject.Instance.SetWeaponLevel(m_DataWeapon.id, nLevel);
				m_TxtLevel.text = "" + nLevel;
				m_TxtPrice.text = "" + m_DataWeapon.GetPrice(nLevel);
				m_TxtAtk.text = "" + m_DataWeapon.GetDamage(nLevel);
			}
			else
			{
				GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, Resources.Load<GameObject>("UI/UIPopup"));
				UIPopup comp = obj.GetComponent<UIPopup>();
				string message = null;
				if (Application.systemLanguage == SystemLanguage.Korean)
				{
					message = "코인이 부족합니다.";
				}
				else
				{
					message = "There is not enough coin.";
				}
				comp.SetData(true, message, null);
			}
		}
		else
		{
			// 클릭하면 돈내고 무기를 오픈한다.
			int nLevel = DataObject.Instance.GetWeaponLevel(m_DataWeapon.id);
			// Unlocking charges GetPrice at the level stored before the weapon was opened, the
			// same price that Start displayed.
			if (DataObject.Instance.UseCoin(m_DataWeapon.GetPrice(nLevel)))
			{
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.DISP_UPDATE_COIN, new MyEventData());

				DataObject.Instance.OpenWeapon(m_DataWeapon.id);
				m_Lock.gameObject.SetActive(false);
				if (m_DataWeapon.damage_up > 0)
				{
					m_Upgrade.gameObject.SetActive(true);
				}
				else
				{
					m_Upgrade.gameObject.SetActive(false);
				}
				m_Dim.gameObject.SetActive(false);
				// Hands the weapon to the child drag item; SetTBWeapon enables dragging now that
				// the weapon is open.
				GetComponentInChildren<UIWeaponDragDrop>().SetTBWeapon(m_DataWeapon);

				// The level is read again after OpenWeapon so that the labels show what is now
				// stored.
				nLevel = DataObject.Instance.GetWeaponLevel(m_DataWeapon.id);
				m_TxtLevel.text = "" + nLevel;
				m_TxtPrice.text = "" + m_DataWeapon.GetPrice(nLevel);
				m_TxtAtk.text = "" + m_DataWeapon.GetDamage(nLevel);
				m_TxtLevel.gameObject.SetActive(true);
				// These labels were hidden while locked and must be shown again here.
				m_TxtAtk.gameObject.SetActive(true);
			}
			else
			{
				GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, Resources.Load<GameObject>("UI/UIPopup"));
				UIPopup comp = obj.GetComponent<UIPopup>();
				string message = null;
				if (Application.systemLanguage == SystemLanguage.Korean)
				{
					message = "코인이 부족합니다.";
				}
				else
				{
					message = "There is not enough coin.";
				}
				comp.SetData(true, message, null);
			}
		}
	}
}
