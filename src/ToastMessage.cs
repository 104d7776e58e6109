using UnityEngine;

/// <summary>
/// Short notices such as GameManager's back-key hint. There is no Android toast here, so the text
/// goes to the log.
/// </summary>
public class ToastMessage : MonoBehaviour {

	public void showToastOnUiThread(string toastString) {
		Debug.Log(toastString);
	}
}
