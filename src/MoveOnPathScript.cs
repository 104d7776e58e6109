/*
 * Moves one enemy through a sequence of phases, each run by its own coroutine, with m_Status
 * naming the phase that is running. SetTBEnemy must be called before Start, because Start reads
 * tbEnemy to load the path assets and to choose between following Path1 and chasing the player.
 * SetPlayer must be called before any coroutine runs, because they all read player. Path1 can hand
 * over to Path2, and Path2 can hand over to a chase; each phase ends by destroying the object,
 * looping, or starting the next coroutine by name. A PUSH_ENEMY event pauses the current phase for
 * a timed knockback, then restarts that phase; PLAYER_DEAD replaces all movement with a final run
 * to a Path1 endpoint and destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveOnPathScript : MonoBehaviour
{
    /// <summary>
    /// Read from tbEnemy.move_type. It decides whether Path1 is used at all and what happens when
    /// the enemy reaches the end of Path1 and of Path2.
    /// </summary>
    public enum EnemyMoveType
    {
        MOVE_NO_PATH = 0,
        MOVE_PATH1_LOOP,
        MOVE_PATH1_DESTROY,
        MOVE_PATH1_PATH2_LOOP,
        MOVE_PATH1_PATH2_DESTROY,
        MOVE_PATH1_PATH2_ATTACK
    }

    /// <summary>
    /// MOVE_NONE is the starting value. It stays that way when the move type uses a path but Path1
    /// failed to load, and in that case no movement coroutine starts and OutPush restarts nothing.
    /// </summary>
    public enum EnemyMoveStatus
    {
        MOVE_NONE,
        MOVE_NO_PATH,
        MOVE_PATH1,
        MOVE_PATH2,
        MOVE_NORMAL_ATTACH,
        MOVE_FINISH
    }

    /// <summary>
    /// Loaded in Start from Resources under "Enemy/Path/" plus the name in tbEnemy. Path2 is only
    /// read by CoMovePath2.
    /// </summary>
    EditorPathScript Path1 = null;
    EditorPathScript Path2 = null;

    /// <summary>
    /// One index shared by whichever path is active. The Init methods reset it, but OutPush does
    /// not, so a path phase resumed after a push heads on toward the same waypoint.
    /// </summary>
    int CurrentWayPointID = 0;

    /// <summary>
    /// A waypoint counts as reached once the enemy is within 0.6 units of it. The distance is
    /// measured before that frame's move.
    /// </summary>
    float reachDistance = 0.6f;
    /// <summary>
    /// Used as the Slerp fraction Time.deltaTime * 15. At 60 fps that closes about a quarter of the
    /// remaining angle each frame.
    /// </summary>
    float rotationSpeed = 15.0f;

    PlayerControl player = null;
    TBEnemy tbEnemy = null;

    EnemyMoveStatus m_Status = EnemyMoveStatus.MOVE_NONE;


    /// <summary>
    /// Stops whichever movement coroutine matches m_Status, and a knockback still running, then
    /// starts the knockback. The coroutines are started by string name, so they must also be
    /// stopped by the same name. m_Status is
    /// deliberately left unchanged so that OutPush can resume the same phase.
    /// </summary>
    public void InPush()
    {
        if(m_Status == EnemyMoveStatus.MOVE_NO_PATH)
            StopCoroutine("CoMoveNoPath");
        else if(m_Status == EnemyMoveStatus.MOVE_PATH1)
            StopCoroutine("CoMovePath1");
        else if(m_Status == EnemyMoveStatus.MOVE_PATH2)
            StopCoroutine("CoMovePath2");
        else if(m_Status == EnemyMoveStatus.MOVE_NORMAL_ATTACH)
            StopCoroutine("CoMoveNormalAttack");
        else if(m_Status == EnemyMoveStatus.MOVE_FINISH)
            StopCoroutine("CoMoveFinish");

        StopCoroutine("CoMovePush");
        StartCoroutine("CoMovePush");
    }

    /// <summary>
    /// Restarts the coroutine for the current m_Status from its beginning, without calling any Init
    /// method, so the position is kept. Coroutine locals, such as CoMovePath2's timer and speed,
    /// start over. CoMovePush calls this itself when its time runs out.
    /// </summary>
    public void OutPush()
    {
        StopCoroutine("CoMovePush");

        if(m_Status == EnemyMoveStatus.MOVE_NO_PATH)
            StartCoroutine("CoMoveNoPath");
        else if(m_Status == EnemyMoveStatus.MOVE_PATH1)
            StartCoroutine("CoMovePath1");
        else if(m_Status == EnemyMoveStatus.MOVE_PATH2)
            StartCoroutine("CoMovePath2");
        else if(m_Status == EnemyMoveStatus.MOVE_NORMAL_ATTACH)
            StartCoroutine("CoMoveNormalAttack");
        else if(m_Status == EnemyMoveStatus.MOVE_FINISH)
            StartCoroutine("CoMoveFinish");
    }

    /// <summary>
    /// The push target is computed once, from the player's and enemy's positions at the moment of
    /// the push, so later movement by the player does not steer it. The enemy moves toward it at 8
    /// units per second.
    /// </summary>
    IEnumerator CoMovePush()
    {
        Vector3 vTarget = DataObject.Instance.GetDestVector(player.transform.position, this.transform.position);
        float st = Time.time;
        while (true)
        {
            float distance = Vector3.Distance(vTarget, this.transform.position);
            this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime * 8.0f);

            // The time check comes after the move, so the knockback lasts just over 0.7 s. At 8
            // units per second that is at most about 5.6 units, less if vTarget is closer.
            if (Time.time - st > 0.7f)
            {
                OutPush();
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void Start()
    {
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PUSH_ENEMY, PushEnemy);

        if(tbEnemy.path1 != null)
            Path1 = Resources.Load<EditorPathScript>("Enemy/Path/" + tbEnemy.path1);
        if (tbEnemy.path2 != null)
            Path2 = Resources.Load<EditorPathScript>("Enemy/Path/" + tbEnemy.path2);

        // Path1 is followed only when it loaded and the move type is not MOVE_NO_PATH.
        // InitMovePath1 must run first, so that the enemy is placed on waypoint 0 and
        // CurrentWayPointID points at waypoint 1.
        if (Path1 != null && tbEnemy.move_type != EnemyMoveType.MOVE_NO_PATH)
        {
            m_Status = EnemyMoveStatus.MOVE_PATH1;
            InitMovePath1();
            StartCoroutine("CoMovePath1");
        }

        // A no-path move type never follows Path1, even when its data names one.
        if(tbEnemy.move_type == EnemyMoveType.MOVE_NO_PATH)
        {
            m_Status = EnemyMoveStatus.MOVE_NO_PATH;
            InitMoveNoPath();
            StartCoroutine("CoMoveNoPath");
        }
    }

    /// <summary>
    /// Unsubscribing keeps the event manager from calling handlers on a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PUSH_ENEMY, PushEnemy);

        StopAllCoroutines();
    }

    public void SetPlayer(PlayerControl player)
    {
        this.player = player;
    }

    public void SetTBEnemy(TBEnemy tbEnemy)
    {
        this.tbEnemy = tbEnemy;
    }

    /// <summary>
    /// StopAllCoroutines also ends a running knockback, so nothing can restart an old phase through
    /// OutPush.
    /// </summary>
    void PlayerDead(MyEventData param)
    {
        StopAllCoroutines();

        m_Status = EnemyMoveStatus.MOVE_FINISH;
        StartCoroutine("CoMoveFinish");
    }

    void PushEnemy(MyEventData param)
    {
        InPush();
    }

    /// <summary>
    /// Without Path1 the enemy is destroyed at once. Otherwise it flies at 12 units per second to
    /// the first waypoint of Path1, or to the last for the two destroy types, and is destroyed
    /// within reachDistance.
    /// </summary>
    IEnumerator CoMoveFinish()
    {
        while (true)
        {
            if(Path1 == null)
            {
                Destroy(gameObject);
                break;
            }

            Vector3 vTarget = Path1.path_objs[0].position;
            if(tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_DESTROY || tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_PATH2_DESTROY)
                vTarget = Path1.path_objs[Path1.path_objs.Count - 1].position;

            float distance = Vector3.Distance(vTarget, this.transform.position);
            this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime * 12f);

            if (tbEnemy.path1Rotation)
            {
                Vector3 vDiff = vTarget - this.transform.position;
                vDiff.Normalize();
                // Atan2 gives the angle from +x. Subtracting 90° makes the sprite's local up axis
                // face the target; for example, a target straight above gives 90° − 90° = 0, so
                // there is no rotation.
                float rot_z = Mathf.Atan2(vDiff.y, vDiff.x) * Mathf.Rad2Deg;
                Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);
            }

            if (distance <= reachDistance)
                Destroy(gameObject);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Teleports the enemy onto the first waypoint and aims it at the second one.
    /// </summary>
    void InitMovePath1()
    {
        CurrentWayPointID = 0;
        this.transform.position = Path1.path_objs[CurrentWayPointID].position;
        CurrentWayPointID++;
    }

    IEnumerator CoMovePath1()
    {
        while (true)
        {
            Vector3 vTarget = Path1.path_objs[CurrentWayPointID].position;
            float distance = Vector3.Distance(vTarget, this.transform.position);
            this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime * tbEnemy.path1Speed);

            if (tbEnemy.path1Rotation)
            {
                Vector3 vDiff = vTarget - this.transform.position;
                vDiff.Normalize();
                float rot_z = Mathf.Atan2(vDiff.y, vDiff.x) * Mathf.Rad2Deg;
                Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);
            }

            if (distance <= reachDistance)
                CurrentWayPointID++;

            // At the end of Path1, a loop type heads straight back to waypoint 0 without
            // teleporting, and MOVE_PATH1_DESTROY is destroyed. All three PATH1_PATH2 types
            // continue on Path2.
            if(CurrentWayPointID >= Path1.path_objs.Count)
            {
                if (tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_DESTROY)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_LOOP)
                {
                    CurrentWayPointID = 0;
                }
                else
                {
                    // m_Status is set before the coroutine starts, so that a push during Path2
                    // resumes Path2.
                    m_Status = EnemyMoveStatus.MOVE_PATH2;
                    InitMovePath2();
                    StartCoroutine("CoMovePath2");
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void InitMovePath2()
    {
        CurrentWayPointID = 0;
    }

    /// <summary>
    /// The leg to Path2's first waypoint keeps path1Speed. lastSpeed switches to path2Speed only
    /// after a waypoint is reached, so Path2 is entered at the speed used on Path1.
    /// </summary>
    IEnumerator CoMovePath2()
    {
        float stTime = Time.time;
        float lastSpeed = tbEnemy.path1Speed;
        float locReachDistance = reachDistance;

        // For the attack type the enemy must actually land on each waypoint. MoveTowards stops
        // exactly on its target, so 0.01 is still reached.
        if (tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_PATH2_ATTACK)
            locReachDistance = 0.01f;

        while (true)
        {
            Vector3 vTarget = Path2.path_objs[CurrentWayPointID].position;
            float distance = Vector3.Distance(vTarget, this.transform.position);
            this.transform.position = Vector3.MoveTowards(this.transform.position, vTarget, Time.deltaTime * lastSpeed);

            if (tbEnemy.path2Rotation)
            {
                Vector3 vDiff = vTarget - this.transform.position;
                vDiff.Normalize();
                float rot_z = Mathf.Atan2(vDiff.y, vDiff.x) * Mathf.Rad2Deg;
                Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);
            }
            else
            {
                Quaternion rot = Quaternion.Euler(0f, 0f, 0f);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);
            }

            if (distance <= locReachDistance)
            {
                CurrentWayPointID++;
                lastSpeed = tbEnemy.path2Speed;
            }

            // At the end of Path2, the loop type starts again and the destroy type is destroyed.
            // The attack type also starts again, but switches to the chase at the first lap end
            // more than 3 s after this coroutine started; for example, with 2 s laps the chase
            // begins after the second lap, at 4 s.
            if (CurrentWayPointID >= Path2.path_objs.Count)
            {
                if (tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_PATH2_DESTROY)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (tbEnemy.move_type == EnemyMoveType.MOVE_PATH1_PATH2_LOOP)
                {
                    CurrentWayPointID = 0;
                }
                else
                {
                    CurrentWayPointID = 0;
                    if(Time.time - stTime > 3f)
                    {
                        m_Status = EnemyMoveStatus.MOVE_NORMAL_ATTACH;
                        StartCoroutine("CoMoveNormalAttack");
                        break;
                    }
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Homes on the player's current position every frame at tbEnemy.speed, turning to face it. The
    /// enemy is destroyed once it reaches or crosses any GUARD limit.
    /// </summary>
    IEnumerator CoMoveNormalAttack()
    {
        while (true)
        {
            Vector3 diff = player.transform.position - this.transform.position;
            diff.Normalize();
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);

            this.transform.position = Vector3.MoveTowards(this.transform.position, player.transform.position, Time.deltaTime * tbEnemy.speed);

            if (this.transform.position.y >= DataObject.GUARD_TOP || this.transform.position.y <= DataObject.GUARD_BUTTOM || this.transform.position.x >= DataObject.GUARD_RIGHT || this.transform.position.x <= DataObject.GUARD_LEFT)
            {
                Destroy(gameObject);
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The integer Random.Range(0, 4) excludes 4, so rnd is 0 to 3. These values choose the top,
    /// left, right or bottom edge, with a random position along that edge.
    /// </summary>
    void InitMoveNoPath()
    {
        float posX = 0f;
        float posY = 0f;

        int rnd = Random.Range(0, 4);

        if(rnd == 0)
        {
            posX = Random.Range(DataObject.GUARD_LEFT, DataObject.GUARD_RIGHT);
            posY = DataObject.GUARD_TOP;
        }
        else if(rnd == 1)
        {
            posX = DataObject.GUARD_LEFT;
            posY = Random.Range(DataObject.GUARD_BUTTOM, DataObject.GUARD_TOP);
        }
        else if(rnd == 2)
        {
            posX = DataObject.GUARD_RIGHT;
            posY = Random.Range(DataObject.GUARD_BUTTOM, DataObject.GUARD_TOP);
        }
        else
        {
            posX = Random.Range(DataObject.GUARD_LEFT, DataObject.GUARD_RIGHT);
            posY = DataObject.GUARD_BUTTOM;
        }

        // z is fixed at 1; the movement code never changes it, because MoveTowards only moves
        // toward the player's z.
        this.transform.position = new Vector3(posX, posY, 1f);
    }

    /// <summary>
    /// The bounds check runs after the move. So an enemy spawned exactly on an edge by
    /// InitMoveNoPath survives, provided its first step carries it inside the limits.
    /// </summary>
    IEnumerator CoMoveNoPath()
    {
        while (true)
        {
            Vector3 diff = player.transform.position - this.transform.position;
            diff.Normalize();
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * rotationSpeed);

            this.transform.position = Vector3.MoveTowards(this.transform.position, player.transform.position, Time.deltaTime * tbEnemy.speed);

            if (this.transform.position.y >= DataObject.GUARD_TOP || this.transform.position.y <= DataObject.GUARD_BUTTOM || this.transform.position.x >= DataObject.GUARD_RIGHT || this.transform.position.x <= DataObject.GUARD_LEFT)
            {
                Destroy(gameObject);
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}

/// <summary>
/// A plain serializable holder for four float limits, so that Unity can store it as a nested field.
/// </summary>
[System.Serializable]
public class Boundary
{
    public float xMin, xMax, yMin, yMax;
}
