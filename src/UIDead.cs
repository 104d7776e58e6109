using UnityEngine;
using UnityEngine.Events;

public class UIDead : MonoBehaviour
{
    [SerializeField]
    private UILabel Coin;

    [SerializeField]
    private UILabel Score;

    [SerializeField]
    private UILabel GetCoin;

    [SerializeField]
    private UILabel x;
    [SerializeField]
    private UILabel AdCoin;

    [SerializeField]
    private UILabel offX;
    [SerializeField]
    private UILabel offAdCoin;

    [SerializeField]
    private GameObject BtnAD;

    [SerializeField]
    private GameObject OffAD;

    [SerializeField]
    private GameObject BG;

    int nx = 1;

    // Start is called before the first frame update
    void Start()
    {
        Coin.text = string.Empty + DataObject.Instance.coin;
        // The integer Random.Range excludes its maximum, so nx is 1, 2 or 3.
        nx = Random.Range(1, 4);

        DataObject.Instance.SetScore(DataObject.Instance.CurrentScore);
        Score.text = string.Empty + DataObject.Instance.CurrentScore;

        GetCoin.text = string.Empty + DataObject.Instance.CurrentGetCoin;

        // Labels show nx + 1, while the ad amount is CurrentGetCoin * nx. With 50 coins and nx 2,
        // the label reads "x3" and the amount is 100.
        x.text = "x" + (nx + 1);
        offX.text = "x" + (nx + 1);

        AdCoin.text = string.Empty + DataObject.Instance.CurrentGetCoin * nx;
        offAdCoin.text = string.Empty + DataObject.Instance.CurrentGetCoin * nx;
        BtnAD.SetActive(true);
        OffAD.SetActive(false);

        // With nothing earned the multiplied amount would be 0, so the ad button is hidden.
        if(DataObject.Instance.CurrentGetCoin == 0)
        {
            BtnAD.SetActive(false);
        }
    }

    public void OnClickAD()
    {
        // Without a GoogleAdsService in the scene, the click does nothing.
        if (FindObjectOfType<GoogleAdsService>() != null)
        {
            FindObjectOfType<GoogleAdsService>().RequestReward(CBReward);
        }

        
    }

    void CBReward(bool ret)
    {
        // Coins are added only on a successful reward. Swapping the button to its off state stops
        // a second claim from this screen.
        if (ret)
        {
            DataObject.Instance.AddCoin(DataObject.Instance.CurrentGetCoin * nx);
            Coin.text = string.Empty + DataObject.Instance.coin;
            BtnAD.SetActive(false);
            OffAD.SetActive(true);
        }
    }

    public void OnClickHome()
    {

        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.MENU_MAIN, new MyEventData());
    }

    public void OnClickStart()
    {
        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData());
    }
}
