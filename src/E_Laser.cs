using UnityEngine;

/// <summary>
/// An enemy laser that holds its enemy's data, as E_LaserFixed does. PlayerControl reads it on
/// every contact with a collider tagged "eLaser".
/// </summary>
public class E_Laser : MonoBehaviour
{
    TBEnemy tbEnemy;
    int damage;

    //------------------------------------------------------------ 
    public void SetData(TBEnemy data)
    {
        this.tbEnemy = data;
        this.damage = data.damage;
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
}
