using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mirrors DataObject.coin and refreshes on DISP_UPDATE_COIN until destroyed.
/// </summary>
public class UICoin : MonoBehaviour
{
    [SerializeField]
    private UILabel m_TxtCoin;

    // Start is called before the first frame update
    void Start()
    {
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);
        // Sets the starting value, since the event may never fire while this is shown.
        m_TxtCoin.text = string.Empty + DataObject.Instance.coin;
    }

    private void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);
    }

    private void UpdateCoin(MyEventData param)
    {
        m_TxtCoin.text = string.Empty + DataObject.Instance.coin;
    }

}
