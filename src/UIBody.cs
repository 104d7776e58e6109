using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows one body with up to three weapon slots and restores each slot from the weapon saved for
/// this body id.
/// </summary>
public class UIBody : MonoBehaviour
{
    [SerializeField]
    private UIWeaponBase m_W1;
    [SerializeField]
    private UIWeaponBase m_W2;
    [SerializeField]
    private UIWeaponBase m_W3;

    TBBody tbBody;

    // Start is called before the first frame update
    void Start()
    {
        // SetBody must run before Start. UIMain calls it right after Instantiate, which is before
        // Start. Without a body, no listener is registered.
        if(tbBody == null)
        {
            return;
        }

        // The body type decides how many slots are wired. Slots beyond that count are left
        // untouched.
        if(tbBody.type == TBBody.BODY_TYPE_W1)
        {
            m_W1.SetBody(tbBody);
            m_W1.SetIndex(1);
            // A saved weapon id of 0 or less means the slot is empty.
            if (DataObject.Instance.GetLastWeapon1(tbBody.id) > 0)
            {
                m_W1.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon1(tbBody.id)));
            }
        }
        else if(tbBody.type == TBBody.BODY_TYPE_W2)
        {
            m_W1.SetBody(tbBody);
            m_W2.SetBody(tbBody);
            m_W1.SetIndex(1);
            m_W2.SetIndex(2);
            if (DataObject.Instance.GetLastWeapon1(tbBody.id) > 0)
            {
                m_W1.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon1(tbBody.id)));
            }
            if (DataObject.Instance.GetLastWeapon2(tbBody.id) > 0)
            {
                m_W2.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon2(tbBody.id)));
            }
        }
        else if(tbBody.type == TBBody.BODY_TYPE_W3)
        {
            m_W1.SetBody(tbBody);
            m_W2.SetBody(tbBody);
            m_W3.SetBody(tbBody);
            m_W1.SetIndex(1);
            m_W2.SetIndex(2);
            m_W3.SetIndex(3);
            if (DataObject.Instance.GetLastWeapon1(tbBody.id) > 0)
            {
                m_W1.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon1(tbBody.id)));
            }
            if (DataObject.Instance.GetLastWeapon2(tbBody.id) > 0)
            {
                m_W2.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon2(tbBody.id)));
            }
            if (DataObject.Instance.GetLastWeapon3(tbBody.id) > 0)
            {
                m_W3.SetWeapon(DataObject.Instance.GetTBWeapon(DataObject.Instance.GetLastWeapon3(tbBody.id)));
            }
        }

        // Registered only after a body is set, so RemoveWeapon can rely on tbBody.
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.REMOVE_UIBODY_WEAPON, RemoveWeapon);
    }

    public void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.REMOVE_UIBODY_WEAPON, RemoveWeapon);
    }

    /// <summary>
    /// Clears every slot holding the removed weapon id and saves 0, so the weapon is not restored
    /// on the next load.
    /// </summary>
    public void RemoveWeapon(MyEventData param)
    {
        if(m_W1 != null && m_W1.GetWeapon() != null && m_W1.GetWeapon().id == param.param_int)
        {
            m_W1.ClearWeapon();
            DataObject.Instance.SetLastWeapon1(tbBody.id, 0);
        }

        if (m_W2 != null && m_W2.GetWeapon() != null && m_W2.GetWeapon().id == param.param_int)
        {
            m_W2.ClearWeapon();
            DataObject.Instance.SetLastWeapon2(tbBody.id, 0);
        }

        if (m_W3 != null && m_W3.GetWeapon() != null && m_W3.GetWeapon().id == param.param_int)
        {
            m_W3.ClearWeapon();
            DataObject.Instance.SetLastWeapon3(tbBody.id, 0);
        }
    }

    public void SetBody(TBBody data)
    {
        tbBody = data;
    }

    /// <summary>
    /// Clicking a slot empties it and saves 0 for that slot of this body.
    /// </summary>
    public void OnClickWeapon1()
    {
        if (tbBody == null)
        {
            return;
        }
        m_W1.ClearWeapon();
        DataObject.Instance.SetLastWeapon1(tbBody.id, 0);
    }

    public void OnClickWeapon2()
    {
        if (tbBody == null)
        {
            return;
        }
        m_W2.ClearWeapon();
        DataObject.Instance.SetLastWeapon2(tbBody.id, 0);
    }

    public void OnClickWeapon3()
    {
        if (tbBody == null)
        {
            return;
        }
        m_W3.ClearWeapon();
        DataObject.Instance.SetLastWeapon3(tbBody.id, 0);
    }
}
