/*
 * Reports taps on the first touch to one registered callback, throttled in Update.
 */
using UnityEngine;

public class GameTouchControl : MonoBehaviour
{
    public enum enumTouchEvent
    {
        SINGLE,
        DOUBLE,
    }
    System.Action<enumTouchEvent> m_Callback;
    float callback_time;
    public void setCallback(System.Action<enumTouchEvent> callback)
    {
        m_Callback = callback;
    }

    void OnPress(bool isPressed)
	{
	}

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // At most one SINGLE per 0.3 s: taps at 1.0 s and 1.2 s fire once. As
                // callback_time starts at 0, touches in the first 0.3 s of play are ignored.
                if (m_Callback != null && callback_time + 0.3f < Time.time)
                {
                    callback_time = Time.time;
                    m_Callback(enumTouchEvent.SINGLE);
                }
            }
        }
    }
}
