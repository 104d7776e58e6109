/*
 * Fills a scrolling grid with one shop slot per body from DataObject and slides out to return to
 * the main menu. Slots get no callback, so clicking them runs nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShop : MonoBehaviour
{
	[SerializeField]
	private GameObject Container;
	[SerializeField]
	private UIScrollView m_ScrollView;
	[SerializeField]
	private UIGrid m_Grid;

	void Start()
	{
		foreach (var item in DataObject.Instance.bodys)
		{
			GameObject obj = NGUITools.AddChild(m_Grid.gameObject, Resources.Load<GameObject>("UI/UISlotShopBody"));
			UISlotShopBody comp = obj.GetComponent<UISlotShopBody>();
			// Each slot must forward drags to the scroll view, or dragging on a slot would not
			// scroll the list.
			comp.GetComponent<UIDragScrollView>().scrollView = m_ScrollView;
			comp.SetData(item, null);

		}
		// The grid lays out its children only when Reposition is called after they are all added.
		m_Grid.Reposition();
	}

	IEnumerator Remove()
	{
		// The container slides 900 units to the left over 0.5 seconds of real time, and only then
		// does the main-menu event fire.
		TweenPosition.Begin(Container, 0.5f, new Vector3(-900, 0, 0));
		yield return new WaitForSecondsRealtime(0.5f);
		MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.MENU_MAIN, null);
	}

	public void OnClickClose()
	{
		GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.effect_btn);
		StartCoroutine("Remove");
	}

	IEnumerator BuyEffect(GameObject obj)
	{
		TweenScale.Begin(obj, 0.5f, new Vector3(5, 5, 5));
		yield return new WaitForSecondsRealtime(0.5f);
		TweenPosition.Begin(obj, 0.5f, new Vector3(1200, obj.transform.localPosition.y, 1));
		TweenScale.Begin(obj, 0.5f, new Vector3(1, 1, 1));
		yield return new WaitForSecondsRealtime(0.7f);
		Destroy(obj);
	}
}
