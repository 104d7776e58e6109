/*
 * Moves an enemy missile toward a fixed target and destroys it once it leaves the play area. After
 * SetData and SetTarget, Start subscribes to PUSH_ENEMY and runs CoFireM. The event switches the
 * missile to CoMovePush, which drives it along a line computed from the player's position, and
 * OutPush switches it back. Both movement coroutines end by destroying the object when it crosses
 * a DataObject guard bound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E_Missile : MonoBehaviour
{
    TBEnemy tbEnemy;
    int damage;

    Vector3 target;
    float missileSpeed = 5.0f;
    float rotationSpeed = 10f;

    void Start()
    {
        // Paired with StopListening in OnDestroy, which uses the same event type and handler.
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PUSH_ENEMY, PushEnemy);
        // Started by name because StopCoroutine with a string only stops coroutines started
        // through the string overload, which InPush and OutPush rely on.
        StartCoroutine("CoFireM");
    }

    //------------------------------------------------------------
    void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PUSH_ENEMY, PushEnemy);
    }

    //------------------------------------------------------------
    private void PushEnemy(MyEventData param)
    {
        InPush();
    }

    //------------------------------------------------------------ 
    public void SetData(TBEnemy data)
    {
        this.tbEnemy = data;
        this.damage = data.damage;
    }

    //------------------------------------------------------------ 
    public void SetTarget(Vector3 target)
    {
        this.target = target;
    }

    //------------------------------------------------------------ 
    public TBEnemy GetTBEnemy()
    {
        return this.tbEnemy;
    }

    //------------------------------------------------------------ 
    public int GetDamage()
    {
        return this.damage;
    }

    //------------------------------------------------------------ 
    public void InPush()
    {
        // Stops forward flight, and a push still running, before starting the push so two
        // movements never run together.
        StopCoroutine("CoFireM");
        StopCoroutine("CoMovePush");
        StartCoroutine("CoMovePush");
    }

    //------------------------------------------------------------ 
    public void OutPush()
    {
        StopCoroutine("CoMovePush");
        // CoFireM restarts from its top and resumes travel toward the same stored target.
        StartCoroutine("CoFireM");
    }

    //------------------------------------------------------------
    IEnumerator CoFireM()
    {
        while (true)
        {
            // Advances missileSpeed units per second toward target without overshooting it.
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * missileSpeed);

            Vector3 diff = target - transform.position;
            diff.Normalize();

            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // Atan2 measures from the +X axis; subtracting 90 degrees turns the object's local +Y
            // toward the target.
            Quaternion rot = Quaternion.Euler(0, 0, rot_z - 90);

            // A Slerp factor of deltaTime times 10 covers only part of the turn each frame, so the
            // heading eases toward the target.
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * rotationSpeed);

            if (transform.position.y >= DataObject.GUARD_TOP || transform.position.y <= DataObject.GUARD_BUTTOM
                || transform.position.x >= DataObject.GUARD_RIGHT || transform.position.x <= DataObject.GUARD_LEFT)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    //------------------------------------------------------------
    IEnumerator CoMovePush()
    {
        // The end point is computed once from the player's and the missile's positions at push
        // start, so later player movement does not change it.
        Vector3 vTarget = DataObject.Instance.GetDestVector(DataObject.Instance.player.transform.position, transform.position);

        while (true)
        {
            float distance = Vector3.Distance(vTarget, transform.position);
            transform.position = Vector3.MoveTowards(transform.position, vTarget, Time.deltaTime * 8f);

            if (transform.position.y >= DataObject.GUARD_TOP || transform.position.y <= DataObject.GUARD_BUTTOM
                || transform.position.x >= DataObject.GUARD_RIGHT || transform.position.x <= DataObject.GUARD_LEFT)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

}
