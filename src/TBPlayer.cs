using System;

[Serializable]
public class TBPlayer
{
    /// <summary>
    /// The defaults, body 1 and center weapon 1, are the ids that LoadPlayer unlocks.
    /// </summary>
    public int PlayerLeftId = 0;//유저가 왼쪽에 장착할 무기
    public int PlayerCenterId = 1;//유저가 가운데에 장착할 무기
    public int PlayerRightId = 0;//유저가 오른쪽에 장착할 무기
    public int PlayerBodyId = 1;//유저가 장착할 몸체
}
