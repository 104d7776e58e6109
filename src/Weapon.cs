/*
 * Serializable record of an owned weapon's id, type, level and experience. The properties pass
 * straight through to their private fields.
 */
using System;

[Serializable]
public class Weapon
{
    public Weapon()
    {

    }
    /// <summary>
    /// Takes level before type, while Body's constructor takes type before level.
    /// </summary>
    public Weapon(int id, int level, int type, int exp)
    {
        _id = id;
        _level = level;
        _type = type;
        _exp = exp;
    }

    private int _id;
    public int id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }


    private int _type;
    public int type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    private int _exp;
    public int exp
    {
        get
        {
            return _exp;
        }
        set
        {
            _exp = value;
        }
    }

    private int _level;
    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }
}
