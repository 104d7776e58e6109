/// <summary>
/// One enemy spawn built by DataObject.GetStage. The constructor sets the delay, prefab, hp,
/// damage, speed and move type, and SetPath1 and SetPath2 add optional path prefab names with their
/// speed and rotation flag.
/// </summary>
public class TBEnemy
{
    public int id;
    public float delay;
    public string prefab;
    public int hp;
    public int damage;
    public float speed;
    public MoveOnPathScript.EnemyMoveType move_type;

    /// <summary>
    /// Stays null unless SetPath1 is called, as it is for stage rows that have a path1.
    /// </summary>
    public string path1;
    public float path1Speed;
    public bool path1Rotation;

    public string path2;
    public float path2Speed;
    public bool path2Rotation;

    public TBEnemy(int id, float delay, string prefab,int hp,int damage,float speed, MoveOnPathScript.EnemyMoveType move_type)
    {
        this.id = id;
        this.delay = delay;
        this.prefab = prefab;
        this.hp = hp;
        this.damage = damage;
        this.speed = speed;
        this.move_type = move_type;
    }

    public void SetPath1(string prefab, float speed, bool rotation)
    {
        this.path1 = prefab;
        this.path1Speed = speed;
        this.path1Rotation = rotation;
    }

    public void SetPath2(string prefab, float speed, bool rotation)
    {
        this.path2 = prefab;
        this.path2Speed = speed;
        this.path2Rotation = rotation;
    }
}
