/*
 * Item pickup that drifts toward the bottom edge, homes in on the player inside the magnet radius,
 * and destroys itself on leaving the bounds or on the player-dead event. SetData must supply the
 * TBItem before Start runs, because Start reads its sprite name and type; GetItem hands it back to
 * whoever collects the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Item : MonoBehaviour
{
    [SerializeField] private SpriteRenderer m_BGSprite;
    [SerializeField] private SpriteRenderer m_Sprite;

    private TBItem tbItem;

    //================================================================
    // Events
    //================================================================
    // Start is called before the first frame update
    void Start()
    {
        // Paired with StopListening in OnDestroy so that a destroyed item is no longer called
        // back.
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
        m_Sprite.sprite = Resources.Load<Sprite>("Sprite/"+tbItem.GetSprite());
        StartCoroutine("Move");

        // Each known item type gets its own background tint; any other type keeps the prefab's
        // color.
        if (tbItem.item_type == TBItem.ITEM_TYPE_COIN)
        {
            m_BGSprite.color = new Color(0.83137256f, 0.6431373f, 0.49803922f);
        }
        else if (tbItem.item_type == TBItem.ITEM_TYPE_MAGNET)
        {
            m_BGSprite.color = new Color(0.79607844f, 0.57254905f, 0.85882354f);
        }
        else if (tbItem.item_type == TBItem.ITEM_TYPE_GUARD)
        {
            m_BGSprite.color = new Color(0.30980393f, 0.6392157f, 0.91764706f);
        }
        else if (tbItem.item_type == TBItem.ITEM_TYPE_HEAL)
        {
            m_BGSprite.color = new Color(0.8980392f, 0.32941177f, 0.8392157f);
        }
    }

    private void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
    }

    IEnumerator Move()
    {

        var stTime = Time.time;

        
        // The drift target starts straight below the item, on the bottom bound.
        Vector3 vTarget = new Vector3(transform.position.x, DataObject.GUARD_BUTTOM, 1);
        while (true)
        {
            // The magnet radius is read from DataObject every frame, so a changed radius applies
            // at once. The first collider carrying a PlayerControl becomes the target.
            Collider2D[] chk = Physics2D.OverlapCircleAll(this.transform.position, DataObject.Instance.magnet);
            bool bFindPlayer = false;
            for (int i=0;i< chk.Length; i++)
            {
                if (chk[i].GetComponent<PlayerControl>() != null)
                {
                    bFindPlayer = true;
                    vTarget = chk[i].transform.position;
                    break;
                }
            }

            if (bFindPlayer)
            {
                // Homing moves at 4 units per second, eight times the drift speed.
                this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime * 4);
            }
            else
            {
                vTarget = new Vector3(vTarget.x, DataObject.GUARD_BUTTOM, 1);
                // Once a second the target x shifts by up to one unit either way. The shifts add
                // up, so the path wanders instead of staying centered.
                if (Time.time- stTime> 1f)
                {
                    var ixPos = Random.Range(-1f, 1f);
                    vTarget.x = vTarget.x + ixPos;
                    stTime = Time.time;
                }
                // Drifting moves half a unit per second, for example about 0.008 units per frame
                // at 60 fps.
                this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime/2);
                
            }
            // Reaching the bottom bound counts as leaving, so an item that drifts all the way down
            // is removed.
            if (this.transform.position.y >= DataObject.GUARD_TOP ||
                this.transform.position.y <= DataObject.GUARD_BUTTOM ||
                this.transform.position.x >= DataObject.GUARD_RIGHT ||
                this.transform.position.x <= DataObject.GUARD_LEFT)
            {
                Destroy(this.gameObject);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    //================================================================
    // actions
    //================================================================
    public void SetData(TBItem tbItem)
    {
        this.tbItem = tbItem;
    }

    public TBItem GetItem()
    {
        return this.tbItem;
    }

    //================================================================
    // EVENTS
    //================================================================
    void PlayerDead(MyEventData param)
    {
        this.StopAllCoroutines();
        Destroy(this.gameObject);
    }

}
