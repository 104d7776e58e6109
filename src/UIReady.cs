/*
 * Waits 2 seconds of real time after appearing, then fires the PLAY event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIReady : MonoBehaviour
{
	IEnumerator Start()
	{
		yield return new WaitForSecondsRealtime(2.0f);
		MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData());
	}

	private void Update()
	{

	}
}
