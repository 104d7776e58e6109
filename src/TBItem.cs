/// <summary>
/// A dropped item given by a type code and a value. Codes 1 to 7 are weapon upgrades, and codes 101
/// to 104 are the heal, magnet, guard and coin pickups. GetSprite maps a code to a sprite name.
/// </summary>
public class TBItem
{
    public static int ITEM_TYPE_UPGRADE_M = 1;
    public static int ITEM_TYPE_UPGRADE_W = 2;
    public static int ITEM_TYPE_UPGRADE_B = 3;
    public static int ITEM_TYPE_UPGRADE_U = 4;
    public static int ITEM_TYPE_UPGRADE_L = 5;
    public static int ITEM_TYPE_UPGRADE_A = 6;
    public static int ITEM_TYPE_UPGRADE_C = 7;


    public static int ITEM_TYPE_HEAL = 101;
    public static int ITEM_TYPE_MAGNET = 102;
    public static int ITEM_TYPE_GUARD = 103;
    public static int ITEM_TYPE_COIN = 104;


    public int item_type;
    public int value;

    public TBItem(int item_type, int value)
    {
        this.item_type = item_type;
        this.value = value;
    }

    /// <summary>
    /// Compares item_type with each static field in turn. These fields are not readonly, so
    /// changing one at runtime changes which sprite a code gets. Any code that matches none of them
    /// returns null.
    /// </summary>
    public string GetSprite()
    {
        if(ITEM_TYPE_UPGRADE_M == item_type)
        {
            return "weapon_m";
        }
        if (ITEM_TYPE_UPGRADE_W == item_type)
        {
            return "weapon_w";
        }
        if (ITEM_TYPE_UPGRADE_B == item_type)
        {
            return "weapon_b";
        }
        if (ITEM_TYPE_UPGRADE_U == item_type)
        {
            return "weapon_u";
        }
        if (ITEM_TYPE_UPGRADE_L == item_type)
        {
            return "weapon_l";
        }
        if (ITEM_TYPE_UPGRADE_A == item_type)
        {
            return "weapon_a";
        }
        if (ITEM_TYPE_UPGRADE_C == item_type)
        {
            return "weapon_c";
        }

        if (ITEM_TYPE_COIN == item_type)
        {
            return "coin";
        }
        if (ITEM_TYPE_MAGNET == item_type)
        {
            return "magnetic";
        }
        if (ITEM_TYPE_GUARD == item_type)
        {
            return "guard";
        }
        if (ITEM_TYPE_HEAL == item_type)
        {
            return "hill";
        }
        return null;
    }
}
