/// <summary>
/// One weapon row as DataObject.Init builds it from table_weapon, with base damage and price plus
/// per-level increments. GetType turns a table type string into one of eleven codes, and GetSprite
/// turns a code back into a sprite name.
/// </summary>
public class TBWeapon
{
    public static int TYPE_M1 = 1;
    public static int TYPE_M3 = 2;
    public static int TYPE_Y = 3;
    public static int TYPE_W = 4;
    public static int TYPE_U = 5;
    public static int TYPE_B = 6;
    public static int TYPE_L = 7;
    public static int TYPE_A = 8;
    public static int TYPE_C = 9;
    public static int TYPE_MG = 10;
    public static int TYPE_AR = 11;

    public int id;
    public int type;
    public float damage;
    public int price;
    public float damage_up;
    public int price_up;

    public TBWeapon(int id, int type ,float damage, int price, float damage_up, int price_up)
    {
        this.id = id;
        this.type = type;
        this.damage = damage;
        this.price = price;
        this.damage_up = damage_up;
        this.price_up = price_up;
    }

    //데미지 계산 (기본데미지 + 레벨당 증가 데미지* 본인의 레벨)
    public float GetDamage(int level)
    {
        // With damage 10 and damage_up 2.5, level 4 gives 10 + 4 * 2.5 = 20, and level 0 gives the
        // base damage.
        return damage + level * damage_up;
    }

    //가격 계산 (기본가격 + 레벨당 증가 가격* 본인의 레벨)
    public int GetPrice(int level)
    {
        // With price 100 and price_up 50, level 3 costs 100 + 3 * 50 = 250.
        return price + level * price_up;
    }

    /// <summary>
    /// Matches exact, case-sensitive strings, and "M3" gives code 2. An unknown string, or null,
    /// falls back to TYPE_M1.
    /// </summary>
    public static int GetType(string strType)
    {
        if (strType == "M1")
        {
            return TYPE_M1;
        }
        else if (strType == "M3")
        {
            return TYPE_M3;
        }
        else if (strType == "Y")
        {
            return TYPE_Y;
        }
        else if (strType == "W")
        {
            return TYPE_W;
        }
        else if (strType == "U")
        {
            return TYPE_U;
        }
        else if (strType == "B")
        {
            return TYPE_B;
        }
        else if (strType == "L")
        {
            return TYPE_L;
        }
        else if (strType == "A")
        {
            return TYPE_A;
        }
        else if (strType == "C")
        {
            return TYPE_C;
        }
        else if (strType == "MG")
        {
            return TYPE_MG;
        }
        else if (strType == "AR")
        {
            return TYPE_AR;
        }
        return TYPE_M1;
    }

    /// <summary>
    /// Returns null for any code outside the eleven type fields.
    /// </summary>
    public string GetSprite()
    {
        if (TYPE_M1 == type)
        {
            return "weapon_m1";
        }
        if (TYPE_M3 == type)
        {
            return "weapon_m3";
        }
        if (TYPE_Y == type)
        {
            return "weapon_y";
        }
        if (TYPE_W == type)
        {
            return "weapon_w";
        }
        if (TYPE_U == type)
        {
            return "weapon_u";
        }
        if (TYPE_B == type)
        {
            return "weapon_b";
        }
        if (TYPE_L == type)
        {
            return "weapon_l";
        }
        if (TYPE_A == type)
        {
            return "weapon_a";
        }
        if (TYPE_C == type)
        {
            return "weapon_c";
        }
        if (TYPE_MG == type)
        {
            return "weapon_mg";
        }
        if (TYPE_AR == type)
        {
            return "weapon_ar";
        }
        return null;
    }
}
