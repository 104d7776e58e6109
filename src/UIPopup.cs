/*
 * Shows a message with either a single OK button or YES/NO buttons. Closing shrinks the container
 * and then destroys the popup; YES runs the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIPopup : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Msg;
	[SerializeField]
	private GameObject m_BtnOK;
	[SerializeField]
	private GameObject m_BtnYES;
	[SerializeField]
	private GameObject m_BtnNO;
	[SerializeField]
	private GameObject m_Container;

	private UnityAction Callback;

	public void SetData(bool isOK, string message, UnityAction Callback)
	{
		m_Msg.text = message;
		m_BtnOK.SetActive(isOK);
		m_BtnYES.SetActive(!isOK);
		m_BtnNO.SetActive(!isOK);
		this.Callback = Callback;
	}

	void Start()
	{
	}

	IEnumerator Remove()
	{
		TweenScale.Begin(m_Container, 0.3f, new Vector3(0, 0, 0));
		// Realtime wait, so the close still finishes when the time scale is zero.
		yield return new WaitForSecondsRealtime(0.3f);
		Destroy(gameObject);
	}

	public void OnClickClose()
	{
		StartCoroutine("Remove");
	}

	public void OnClickYes()
	{
		if (Callback != null)
		{
			Callback();
		}
	}
}
