/*
 * Holds two body records: Body, a serializable id, type, level and exp record, and TBBody, a table
 * row with prefab, type, price and hp that DataObject fills from table_body.
 */
using System;

[Serializable]
public class Body
{
    public int id;
    public int type;
    public int level;
    public int exp;

    public Body()
    {

    }
    public Body(int id, int type, int level, int exp)
    {
        this.id = id;
        this.type = type;
        this.level = level;
        this.exp = exp;
    }
}

public class TBBody
{
    public static int BODY_TYPE_W1 = 1;
    public static int BODY_TYPE_W2 = 2;
    public static int BODY_TYPE_W3 = 3;

    public int id;
    public string prefab;
    public int type;
    public int price;
    public int hp;

    public TBBody(int id, string prefab, int type, int price, int hp)
    {
        this.id = id;
        this.prefab = prefab;
        this.type = type;
        this.price = price;
        this.hp = hp;
    }

    /// <summary>
    /// Maps "W1", "W2" or "W3" to its constant. Any other string, null included, falls back to
    /// BODY_TYPE_W1.
    /// </summary>
    public static int GetType(string strType)
    {
        if (strType == "W1")
        {
            return BODY_TYPE_W1;
        }
        else if (strType == "W2")
        {
            return BODY_TYPE_W2;
        }
        else if (strType == "W3")
        {
            return BODY_TYPE_W3;
        }
        return BODY_TYPE_W1;
    }
}
