/*
 * Holds the game's shared data in a singleton component that is created on first use: body and
 * weapon table rows, saved player progress, in-game counters and the playfield bounds. When
 * Instance finds no DataObject in the scene, it creates one, runs Init and keeps it across scene
 * loads. Init loads the tables, copies body and weapon rows into lists, unlocks the starting body
 * and weapon, and reads coin, score and tutorial values from PlayerPrefs. GetStage expands stage
 * rows into TBEnemy spawns, and GetDestVector projects a direction onto the edge of the guard
 * rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataObject : MonoBehaviour
{
    private static DataObject _instance;

    /// <summary>
    /// Set true only as the last step of Init, and nothing in this class sets it back.
    /// </summary>
    public static bool isInit;

    /// <summary>
    /// Filled by Init in table order, and GetTBBody searches it by id.
    /// </summary>
    public List<TBBody> bodys = new List<TBBody>();
    public List<TBWeapon> weapons = new List<TBWeapon>();

    /// <summary>
    /// Returns the cached instance, or else one found in the scene, or else a newly created and
    /// initialized "_DataObject".
    /// </summary>
    public static DataObject Instance
    {
        get
        {
            if (!_instance)
            {
                // An instance found in the scene is returned without Init running here, because
                // only the creation branch below calls Init.
                _instance = FindObjectOfType(typeof(DataObject)) as DataObject;
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "_DataObject";
                    _instance = obj.AddComponent<DataObject>();
                    _instance.GetComponent<DataObject>().Init();
                    // Keeps the created object, and the rows loaded into it, alive when scenes
                    // change.
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// TableManager must load the tables first, because both loops read the table_body and
    /// table_weapon lists. A second call appends every row again, so bodys and weapons then hold
    /// duplicates.
    /// </summary>
    public void Init()
    {
        new TableManager().LoadFromResources();

        foreach (CYVATIX.TBL.table_body.Data.Values value in CYVATIX.TBL.table_body.Data._list)
        {
            bodys.Add(new TBBody(value._key, value._prefab, TBBody.GetType(value._type), value._price, value._hp));
        }

        foreach (CYVATIX.TBL.table_weapon.Data.Values value in CYVATIX.TBL.table_weapon.Data._list)
        {
            weapons.Add(new TBWeapon(value._key, TBWeapon.GetType(value._type), value._value, value._price, value._value_up, value._price_up));
        }


        // Both calls read or write PlayerPrefs, and isInit turns true only after they finish.
        LoadPlayer();
        LoadPref();

        isInit = true;
    }

    private bool _guard;
    public bool guard
    {
        get
        {
            return _guard;
        }
        set
        {
            _guard = value;
        }
    }

    /// <summary>
    /// Playfield bounds in world units, 19 wide and 12 tall. GetDestVector uses them, and the
    /// background uses them for spawn x.
    /// </summary>
    public static float GUARD_TOP = 6f;
    public static float GUARD_BUTTOM = -6f;
    public static float GUARD_LEFT = -9.5f;
    public static float GUARD_RIGHT = 9.5f;

    /// <summary>
    /// coin, score and tuto mirror the COIN, SCORE and TUTO PlayerPrefs keys. LoadPref reads them
    /// and SavePref writes them.
    /// </summary>
    public int coin;//코인 저장 변수
    public int score;

    public int tuto;

    /////////////////////////// INGAME

    public int CurrentScore;
    public int CurrentGetCoin;
    public int CurrentState = 1;

    public PlayerControl player;

    public float MaxStage = 20;

    /// <summary>
    /// A value of 1 means no magnet. UseMagnet sets 10, ClearMagnet restores 1, and isMagnet is
    /// true for any value other than 1.
    /// </summary>
    private float _magnet = 1f;
    public float magnet
    {
        get
        {
            return _magnet;
        }
    }

    public bool isMagnet()
    {
        return _magnet == 1f ? false : true;
    }

    public void UseMagnet()
    {
        _magnet = 10f;
    }

    public void ClearMagnet()
    {
        _magnet = 1f;
    }

    /// <summary>
    /// Trims the table string and matches it exactly. Any unmatched name gives MOVE_PATH1_LOOP, and
    /// a null string throws at Trim.
    /// </summary>
    private MoveOnPathScript.EnemyMoveType GetMoveType(string moveType)
    {
        moveType = moveType.Trim();
        if (moveType == "MOVE_PATH1_LOOP")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_LOOP;
        }
        else if (moveType == "MOVE_NO_PATH")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_NO_PATH;
        }
        else if (moveType == "MOVE_PATH1_DESTROY")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_DESTROY;
        }
        else if (moveType == "MOVE_PATH1_PATH2_LOOP")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_PATH2_LOOP;
        }
        else if (moveType == "MOVE_PATH1_PATH2_DESTROY")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_PATH2_DESTROY;
        }
        else if (moveType == "MOVE_PATH1_PATH2_ATTACK")
        {
            return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_PATH2_ATTACK;
        }
        return MoveOnPathScript.EnemyMoveType.MOVE_PATH1_LOOP;
    }

    /// <summary>
    /// Every stage row with this stage number yields _appear_count enemies, each with its own
    /// delay, model prefab and path prefabs. The result is empty when no row matches.
    /// </summary>
    public List<TBEnemy> GetStage(int stage_number)
    {
        List<TBEnemy> l = new List<TBEnemy>();

        List<CYVATIX.TBL.table_stage.Data.Values> stage_values = CYVATIX.TBL.table_stage.Data._list.FindAll((CYVATIX.TBL.table_stage.Data.Values s) => { return s._stage == stage_number; });
        // One counter for the whole stage, so ids run 0, 1, 2 across every row in row order.
        int id = 0;
        foreach (CYVATIX.TBL.table_stage.Data.Values stage in stage_values)
        {

            // The model and delay lookups are used without a null check, so each row's model and
            // delay keys must exist in their tables.
            CYVATIX.TBL.table_enemy_model.Data.Values model = CYVATIX.TBL.table_enemy_model.Data.GetItem(stage._enemy_model_key);
            string modelPrefab = model._prefab;

            CYVATIX.TBL.table_enemy_delay.Data.Values delay = CYVATIX.TBL.table_enemy_delay.Data.GetItem(stage._delay_key);

            // A delay type containing neither "Random" nor "Increase" keeps _value1 for every
            // appearance.
            float delayValue = delay._value1;

            CYVATIX.TBL.table_enemy_path.Data.Values path1 = CYVATIX.TBL.table_enemy_path.Data.GetItem(stage._path1_key);
            string path1Prefab = null;
            int path1Count = 0;
            if (path1 != null)
            {
                path1Prefab = path1._prefab;
                // A path's _min_name is both the lower bound for random suffixes and the start of
                // the increasing counter.
                path1Count = path1._min_name;
            }

            CYVATIX.TBL.table_enemy_path.Data.Values path2 = CYVATIX.TBL.table_enemy_path.Data.GetItem(stage._path2_key);
            string path2Prefab = null;
            int path2Count = 0;
            if (path2 != null)
            {
                path2Prefab = path2._prefab;
                path2Count = path2._min_name;
            }

            for (int i = 0; i < stage._appear_count; i++)
            {
                if (delay._type.Contains("Random"))
                {
                    // The float Random.Range includes both bounds, and a fresh delay is drawn for
                    // each appearance.
                    delayValue = UnityEngine.Random.Range(delay._value1, delay._value2);
                }
                else if (delay._type.Contains("Increase"))
                {
                    // Every appearance of an "Increase" delay gets _value2.
                    delayValue = delay._value2;
                }
                
                if(model._min_name > 0)
                {
                    // The integer Random.Range excludes the upper bound, and the suffix is padded
                    // to two digits. With _min_name 1 and _max_name 4, the name ends in "01", "02"
                    // or "03". A _min_name of 0 or less keeps the bare prefab name.
                    modelPrefab = model._prefab + UnityEngine.Random.Range(model._min_name, model._max_name).ToString("D2");
                }

                if (path1 != null )
                {
                    if (path1._type.Contains("Random"))
                    {
                        path1Prefab = path1._prefab + UnityEngine.Random.Range(path1._min_name, path1._max_name).ToString("D2");

                    }
                    else if (path1._type.Contains("Increase"))
                    {
                        // Steps through numbered prefabs. With _min_name 1 and three appearances,
                        // the names end in 01, 02 and 03.
                        path1Prefab = path1._prefab + path1Count.ToString("D2");
                        path1Count++;
                    }
                }

                if (path2 != null)
                { 
                    if (path2._type.Contains("Random"))
                    {
                        path2Prefab = path2._prefab + UnityEngine.Random.Range(path2._min_name, path2._max_name).ToString("D2");

                    }
                    else if (path2._type.Contains("Increase"))
                    {
                        path2Prefab = path2._prefab + path2Count.ToString("D2");
                        path2Count++;
                    }
                }

                TBEnemy tbenemy = new TBEnemy(id++, delayValue, modelPrefab, stage._hp, stage._damage, stage._speed, GetMoveType(stage._move_type));

                if (path1 != null)
                {
                    // A rotation column of 1 turns rotation on, and any other value leaves it off.
                    // Without a path1 row, SetPath1 is not called and the enemy's path1 stays
                    // null.
                    tbenemy.SetPath1(path1Prefab, stage._path1_speed, stage._path1_rotation == 1 ? true : false);
                }

                if (path2 != null)
                {
                    tbenemy.SetPath2(path2Prefab, stage._path2_speed, stage._path2_rotation == 1 ? true : false);
                }
                l.Add(tbenemy);
            }

        }

        return l;
    }

    /// <summary>
    /// A body counts as unlocked when its "body_&lt;id&gt;" int is nonzero. A missing key reads as
    /// 0, which means locked.
    /// </summary>
    public bool IsOpenBody(int id)
    {
        if (PlayerPrefs.GetInt("body_" + id, 0) == 0)
        {
            return false;
        }else
        {
            return true;
        }
    }

    public void OpenBody(int id)
    {
        PlayerPrefs.SetInt("body_"+id, 1);
    }

    public bool IsOpenWeapon(int id)
    {
        if (PlayerPrefs.GetInt("weapon_" + id, 0) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void OpenWeapon(int id)
    {
        PlayerPrefs.SetInt("weapon_" + id, 1);
    }

    /// <summary>
    /// The "weapon_&lt;id&gt;" key also drives IsOpenWeapon and OpenWeapon. Any level above 0
    /// counts as unlocked, and opening a weapon sets its level to 1.
    /// </summary>
    public int GetWeaponLevel(int id)
    {
        return PlayerPrefs.GetInt("weapon_" + id, 0);
    }

    /// <summary>
    /// Writing 0 makes IsOpenWeapon report the weapon as locked.
    /// </summary>
    public void SetWeaponLevel(int id , int level)
    {
        PlayerPrefs.SetInt("weapon_" + id, level);
    }

    /// <summary>
    /// Ensures body 1 and weapon 1 are unlocked so a fresh save has a usable loadout. Values
    /// already set are left alone, so a weapon 1 level above 1 is kept.
    /// </summary>
    public void LoadPlayer()
    {
        if (!IsOpenBody(1))
        {
            OpenBody(1);
        }

        if (!IsOpenWeapon(1))
        {
            OpenWeapon(1);
        }
    }

    /// <summary>
    /// Returns body 1 when nothing has been saved.
    /// </summary>
    public int GetLastBodyId()
    {
        return PlayerPrefs.GetInt("LAST_BODY", 1);
    }

    public void SetLastBodyId(int id)
    {
        PlayerPrefs.SetInt("LAST_BODY", id);
    }

    /// <summary>
    /// Slot keys join the slot name and the body id with no separator, so body 3 gives
    /// "LAST_WEAPON13". A missing key returns 0.
    /// </summary>
    public int GetLastWeapon1(int body)
    {
        return PlayerPrefs.GetInt("LAST_WEAPON1"+body, 0);
    }

    public int GetLastWeapon2(int body)
    {
        return PlayerPrefs.GetInt("LAST_WEAPON2" + body, 0);
    }

    public int GetLastWeapon3(int body)
    {
        return PlayerPrefs.GetInt("LAST_WEAPON3" + body, 0);
    }

    public void SetLastWeapon1(int body , int id)
    {
        PlayerPrefs.SetInt("LAST_WEAPON1" + body, id);
    }

    public void SetLastWeapon2(int body, int id)
    {
        PlayerPrefs.SetInt("LAST_WEAPON2" + body, id);
    }

    public void SetLastWeapon3(int body, int id)
    {
        PlayerPrefs.SetInt("LAST_WEAPON3" + body, id);
    }

    //프리퍼런스 로드
    public void LoadPref()
    {
        // Each missing key reads as 0.
        this.coin = PlayerPrefs.GetInt("COIN", 0);
        this.score = PlayerPrefs.GetInt("SCORE", 0);
        this.tuto = PlayerPrefs.GetInt("TUTO", 0);
    }

    //프리퍼런스 저장
    public void SavePref()
    {
        PlayerPrefs.SetInt("COIN", this.coin);
        PlayerPrefs.SetInt("SCORE", this.score);
        PlayerPrefs.SetInt("TUTO", this.tuto);
    }

    //데이터 삭제
    public void ResetData()
    {
        // Resets only the saved values. The in-memory coin, score and tuto keep their values until
        // LoadPref runs again.
        PlayerPrefs.SetInt("COIN", 0);
        PlayerPrefs.SetInt("SCORE", 0);
        PlayerPrefs.SetInt("TUTO", 0);

        foreach (CYVATIX.TBL.table_body.Data.Values data in CYVATIX.TBL.table_body.Data._list)
        {
            // Every body is locked, body 1 included, and its three weapon slots are cleared.
            // LoadPlayer unlocks body 1 again the next time it runs.
            PlayerPrefs.SetInt("body_" + data._key, 0);
            PlayerPrefs.SetInt("LAST_WEAPON1" + data._key, 0);
            PlayerPrefs.SetInt("LAST_WEAPON2" + data._key, 0);
            PlayerPrefs.SetInt("LAST_WEAPON3" + data._key, 0);
        }
        PlayerPrefs.SetInt("LAST_BODY", 1);

        foreach (CYVATIX.TBL.table_weapon.Data.Values data in CYVATIX.TBL.table_weapon.Data._list)
        {
            // Weapon 1 goes back to unlocked at level 1, and every other weapon goes back to
            // locked.
            if (data._key == 1)
            {
                PlayerPrefs.SetInt("weapon_" + data._key, 1);
            }
            else
            {
                PlayerPrefs.SetInt("weapon_" + data._key, 0);
            }
        }
    }

    /// <summary>
    /// Spends and saves only when the balance covers the amount. With 100 coins, UseCoin(30) leaves
    /// 70 and returns true, while UseCoin(150) changes nothing and returns false. A negative amount
    /// passes the check and raises the balance.
    /// </summary>
    public bool UseCoin(int coin)
    {
        if (this.coin >= coin)
        {
            this.coin -= coin;
            this.SavePref();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the amount and saves at once, with no cap.
    /// </summary>
    public void AddCoin(int coin)
    {
        this.coin += coin;
        this.SavePref();
    }

    /// <summary>
    /// Keeps only a new best. A higher score is saved and announced through DISP_UPDATE_SCORE, and
    /// a lower or equal one is ignored.
    /// </summary>
    public void SetScore(int score)
    {
        if (this.score < score)
        {
            this.score = score;
            this.SavePref();
            MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.DISP_UPDATE_SCORE, new MyEventData());
        }
    }

    /// <summary>
    /// Linear search by id. It returns null when nothing matches and the first match if ids repeat.
    /// </summary>
    public TBBody GetTBBody(int id)
    {
        TBBody body = null;
        foreach (TBBody b in bodys)
        {
            if (b.id == id)
            {
                body = b;
                break;
            }
        }
        return body;
    }

    public TBWeapon GetTBWeapon(int id)
    {
        TBWeapon weapon = null;
        foreach(TBWeapon w in weapons)
        {
            if(w.id == id)
            {
                weapon = w;
                break;
            }
        }
        return weapon;
    }

    /// <summary>
    /// Extends the ray from vOrigin through vTarget and returns, at z 0, the point where it crosses
    /// the guard rectangle's edge. Vertical and horizontal rays are handled first, which keeps the
    /// divisions below from dividing by zero. Example: origin (0,0) and target (1,1) reach the side
    /// at t 9.5 and the top at t 6. The top comes first, so lineFloor is 4 and the result is (6, 6,
    /// 0).
    /// </summary>
    public Vector3 GetDestVector(Vector3 vOrigin, Vector3 vTarget)
    {
        if (vTarget.x - vOrigin.x == 0)
        {
            if (vTarget.y >= vOrigin.y)
            {
                return new Vector3(vTarget.x, DataObject.GUARD_TOP, 0);
            }
            else
            {
                return new Vector3(vTarget.x, DataObject.GUARD_BUTTOM, 0);
            }
        }

        if (vTarget.y - vOrigin.y == 0)
        {
            if (vTarget.x >= vOrigin.x)
            {
                return new Vector3(DataObject.GUARD_RIGHT, vTarget.y, 0);
            }
            else
            {
                return new Vector3(DataObject.GUARD_LEFT, vTarget.y, 0);
            }
        }

        //가이드 구역 왼쪽 하단을 (0,0) 으로 상정하고, 가이드 구역의 사사분면을 나눈다.
        int lineFloor = 1;
        // The quadrant names two edges, 1 right, 2 bottom, 3 left, 4 top; the line meets the side
        // first when it reaches the side's x before the top's or bottom's y.
        bool sideFirst = ((vTarget.x > vOrigin.x ? DataObject.GUARD_RIGHT : DataObject.GUARD_LEFT) - vOrigin.x) / (vTarget.x - vOrigin.x)
            <= ((vTarget.y > vOrigin.y ? DataObject.GUARD_TOP : DataObject.GUARD_BUTTOM) - vOrigin.y) / (vTarget.y - vOrigin.y);
        if (vOrigin.x <= vTarget.x && vOrigin.y <= vTarget.y)
        {
            lineFloor = sideFirst ? 1 : 4;
        }
        else if (vOrigin.x <= vTarget.x && vOrigin.y >= vTarget.y)
        {
            lineFloor = sideFirst ? 1 : 2;
        }
        else if (vOrigin.x >= vTarget.x && vOrigin.y >= vTarget.y)
        {
            lineFloor = sideFirst ? 3 : 2;
        }
        else
        {
            lineFloor = sideFirst ? 3 : 4;
        }

        Vector3 vDest = Vector3.zero;
        float destX = 0;
        float destY = 0;

        
        // Each branch solves the line through the two points for the coordinate that the chosen
        // edge does not fix.
        if (lineFloor == 1)
        {
            destY = vOrigin.y + (vTarget.y - vOrigin.y) * (DataObject.GUARD_RIGHT - vOrigin.x) / (vTarget.x - vOrigin.x);
            destX = DataObject.GUARD_RIGHT;
            
        }
        else if (lineFloor == 2)
        {
            destX = vOrigin.x + (vTarget.x - vOrigin.x) * (DataObject.GUARD_BUTTOM - vOrigin.y) / (vTarget.y - vOrigin.y);
            destY = DataObject.GUARD_BUTTOM;
        }
        else if (lineFloor == 3)
        {
            destY = vOrigin.y + (vTarget.y - vOrigin.y) * (DataObject.GUARD_LEFT - vOrigin.x) / (vTarget.x - vOrigin.x);
            destX = DataObject.GUARD_LEFT;
        }
        else if (lineFloor == 4)
        {
            destX = vOrigin.x + (vTarget.x - vOrigin.x) * (DataObject.GUARD_TOP - vOrigin.y) / (vTarget.y - vOrigin.y);
            destY = DataObject.GUARD_TOP;
        }
       

        vDest = new Vector3(destX, destY, 0);
        return vDest;
    }
}
