/*
 * Shows one body for sale, with its price, its hp as full over full, and a preview built from the
 * body's prefab.
 */
using System;
using UnityEngine;

public class UISlotShopBody : MonoBehaviour
{
	[SerializeField]
	private UILabel m_TxtPrice;
	[SerializeField]
	private UILabel m_HP;
	[SerializeField]
	private GameObject m_BodyPos;

	private TBBody tbBody;
	private Action<TBBody, GameObject> m_Callback;

	void Start()
	{

	}

	public void OnClickBody()
	{
		if (m_Callback != null)
		{
			// Passes its own GameObject as well, so the callback can act on this slot.
			m_Callback(tbBody, gameObject);
		}
	}

	public void SetData(TBBody data, Action<TBBody, GameObject> callback)
	{
		m_Callback = callback;
		tbBody = data;
		m_TxtPrice.text = "" + data.price;
		m_HP.text = data.hp + "/" + data.hp;
		GameObject prefab = Resources.Load<GameObject>("UIBody/" + tbBody.prefab);
		// The preview is parented under m_BodyPos and receives the same body data.
		GameObject obj = Instantiate(prefab, m_BodyPos.transform);
		obj.GetComponent<UIBody>().SetBody(data);
	}
}
