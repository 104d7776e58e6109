using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Main menu: builds the body and weapon lists, shows the last chosen body and tracks coin and
/// tutorial state.
/// </summary>
public class UIMain : MonoBehaviour
{
    [SerializeField]
    private UIScrollView m_ScrollViewBody;
    [SerializeField]
    private UIGrid m_GridBody;

    [SerializeField]
    private UIScrollView m_ScrollViewWeapon;
    [SerializeField]
    private UIGrid m_GridWeapon;

    [SerializeField]
    private GameObject m_PlayerBodyPos;

    [SerializeField]
    private UILabel m_Score;
    [SerializeField]
    private UILabel m_Coin;

    [SerializeField]
    private GameObject m_Tuto;


    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Waits a single end-of-frame when DataObject is not yet initialized. It does not loop
        // until it is.
        if(DataObject.isInit == false)
        {
            yield return new WaitForEndOfFrame();
        }

        // tuto 0 means the tutorial is still pending. It stays visible until the first weapon
        // removal.
        if(DataObject.Instance.tuto == 0)
        {
            m_Tuto.SetActive(true);
        }
        else
        {
            m_Tuto.SetActive(false);
        }

        m_Score.text = string.Empty + DataObject.Instance.score;
        m_Coin.text = string.Empty + DataObject.Instance.coin;


        var objBody = Resources.Load<GameObject>("UI/UISlotStationBody");
        foreach (var item in DataObject.Instance.bodys)
        {
            var temp = NGUITools.AddChild(m_GridBody.gameObject, objBody).GetComponent<UISlotStationBody>();
            // Each slot is given its scroll view so that dragging a slot scrolls the list.
            temp.GetComponent<UIDragScrollView>().scrollView = m_ScrollViewBody;
            temp.SetData(item);
        }

        // Reposition lays out the new children, then ResetPosition moves the scroll back to its
        // start.
        m_GridBody.Reposition();
        m_ScrollViewBody.ResetPosition();

        var objWeapon = Resources.Load<GameObject>("UI/UISlotStationWeapon");
        foreach (var item in DataObject.Instance.weapons)
        {
            var temp = NGUITools.AddChild(m_GridWeapon.gameObject, objWeapon).GetComponent<UISlotStationWeapon>();
            temp.GetComponent<UIDragScrollView>().scrollView = m_ScrollViewWeapon;
            temp.GetComponentInChildren<UIWeaponDragDrop>().SetTBWeapon(item);
            temp.SetData(item);
        }

        m_GridWeapon.Reposition();
        m_ScrollViewWeapon.ResetPosition();

        // Assumes the saved body id resolves to a body whose prefab exists under Resources/UIBody.
        TBBody tbBody = DataObject.Instance.GetTBBody(DataObject.Instance.GetLastBodyId());
        var objPlayBody = Resources.Load<GameObject>("UIBody/" + tbBody.prefab);
        var uiBody = Instantiate<GameObject>(objPlayBody, m_PlayerBodyPos.transform);
        // Must come before UIBody.Start, which returns early without a body.
        uiBody.GetComponent<UIBody>().SetBody(tbBody);


        // Registered only at the end of the coroutine, so events raised before this are missed.
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.DISP_UPDATE_SCORE, DispUpdateScore);
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.SELECT_UIBODY, SelectUIBody);
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.REMOVE_UIBODY_WEAPON, RemoveWeapon);
    }

    private void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.DISP_UPDATE_SCORE, DispUpdateScore);
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.SELECT_UIBODY, SelectUIBody);
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.REMOVE_UIBODY_WEAPON, RemoveWeapon);
    }

    private void UpdateCoin(MyEventData param)
    {
        m_Coin.text = string.Empty + DataObject.Instance.coin;
    }

    private void RemoveWeapon(MyEventData param)
    {
        // The first weapon removal marks the tutorial done and saves it.
        if (DataObject.Instance.tuto == 0)
        {
            DataObject.Instance.tuto = 1;
            DataObject.Instance.SavePref();
            m_Tuto.SetActive(false);
        }
    }

    private void DispUpdateScore(MyEventData param)
    {
    }

    private void SelectUIBody(MyEventData param)
    {
        DataObject.Instance.SetLastBodyId(param.param_int);
        TBBody tbBody = DataObject.Instance.GetTBBody(param.param_int);

        // Destroy is deferred to the end of the frame, so the old body and the new body briefly
        // coexist. The old one unsubscribes in its OnDestroy.
        foreach (Transform item in m_PlayerBodyPos.transform)
        {
            Destroy(item.gameObject);
        }

        DataObject.Instance.SetLastBodyId(tbBody.id);

        var objPlayBody = Resources.Load<GameObject>("UIBody/" + tbBody.prefab);
        var uiBody = Instantiate<GameObject>(objPlayBody, m_PlayerBodyPos.transform);
        uiBody.GetComponent<UIBody>().SetBody(tbBody);
    }

    public void OnClickPlay()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.effect_btn, false, 1, 0, true);

        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData());
    }

    public void OnClickShop()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.effect_btn, false, 1, 0, true);

        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.MENU_SHOP, new MyEventData());
    }

    public void OnClickRanking()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.effect_btn, false, 1, 0, true);
    }
}
