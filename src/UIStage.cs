/*
 * Plays a wave banner: the text scales in while two backgrounds slide to centre, then they slide
 * apart and the banner destroys itself. SetMessage must be called before Start runs, as right
 * after AddChild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIStage : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Text;
	[SerializeField]
	private GameObject m_BG1;
	[SerializeField]
	private GameObject m_BG2;

	private string msg;
	private int y = 400;
	IEnumerator Start()
	{
		transform.localPosition = new Vector3(0, y, 0);
		m_Text.text = msg;
		TweenScale.Begin(m_Text.gameObject, 0.5f, new Vector3(1, 1, 1));
		TweenPosition.Begin(m_BG1, 0.5f, new Vector3(0, 0, 0));
		TweenPosition.Begin(m_BG2, 0.5f, new Vector3(0, 0, 0));
		// Uses scaled time, so the banner lasts 2.5 seconds of game time in all: 1.5 shown, then
		// 1.0 leaving.
		yield return new WaitForSeconds(1.5f);
		TweenScale.Begin(m_Text.gameObject, 0.5f, new Vector3(0, 0, 1));
		TweenPosition.Begin(m_BG1, 0.5f, new Vector3(-1300, 0, 0));
		TweenPosition.Begin(m_BG2, 0.5f, new Vector3(1300, 0, 0));
		yield return new WaitForSeconds(1.0f);
		Destroy(gameObject);
	}

	public void SetMessage(string msg)
	{
		this.msg = msg;
	}
}
