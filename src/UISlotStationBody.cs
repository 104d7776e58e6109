/*
 * Shows one body in the station with its hp, price and preview, dimmed while the body is locked.
 * Clicking an unlocked body selects it. Clicking a locked one tries to buy it, and shows a
 * not-enough-coin popup when that fails.
 */
using UnityEngine;

public class UISlotStationBody : MonoBehaviour
{
	[SerializeField]
	private UILabel m_TxtHp;
	[SerializeField]
	private UILabel m_TxtPrice;
	[SerializeField]
	private GameObject bodyPos;
	[SerializeField]
	private UISprite m_Dim;

	private TBBody tbBody;

	void Start()
	{

	}

	public void SetData(TBBody tbBody)
	{
		this.tbBody = tbBody;
		this.m_TxtHp.text = "" + tbBody.hp;
		this.m_TxtPrice.text = "" + tbBody.price;

		GameObject prefab = Resources.Load<GameObject>("UIBody/" + tbBody.prefab);
		Instantiate(prefab, bodyPos.transform);

		// The dim overlay tracks unlock state once, at setup; a purchase later clears it in
		// OnClickBody.
		if (DataObject.Instance.IsOpenBody(tbBody.id))
		{
			m_Dim.gameObject.SetActive(false);
		}
		else
		{
			m_Dim.gameObject.SetActive(true);
		}
	}

	public void OnClickBody()
	{
		if (DataObject.Instance.IsOpenBody(tbBody.id))
		{
			MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.SELECT_UIBODY, new MyEventData(tbBody.id));
		}
		else
		{
			// The body opens only when UseCoin returns true. The coin display is refreshed first,
			// then the body is opened and selected in the same click.
			if (DataObject.Instance.UseCoin(tbBody.price))
			{
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.DISP_UPDATE_COIN, new MyEventData());
				DataObject.Instance.OpenBody(tbBody.id);
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.SELECT_UIBODY, new MyEventData(tbBody.id));

				m_Dim.gameObject.SetActive(false);
			}
			else
			{
				GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, Resources.Load<GameObject>("UI/UIPopup"));
				UIPopup comp = obj.GetComponent<UIPopup>();
				string message = null;
				// The message is Korean when the system language is Korean, and English otherwise.
				if (Application.systemLanguage == SystemLanguage.Korean)
				{
					message = "코인이 부족합니다.";
				}
				else
				{
					message = "There is not enough coin.";
				}
				// true picks the single OK button, and the null callback means closing is the only
				// action.
				comp.SetData(true, message, null);
			}
		}
	}
}
