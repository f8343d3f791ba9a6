using UnityEngine;

public class UserDocument
{
    /// <summary>
    /// 玩家名
    /// </summary>
    public string playerName;

    /// <summary>
    /// 玩家金币
    /// </summary>
    public ulong playerCash = 768000000;


    /// <summary>
    /// 玩家钻石
    /// </summary>
    public ulong playerDiamond = 2560000;

    /// <summary>
    /// 玩家等级
    /// </summary>
    public uint playerLevel = 1;

    /// <summary>
    /// One diamond is worth 50 cash: 3 gives 150. Int multiplication overflows above about 42.9
    /// million diamonds.
    /// </summary>
    public static int ConverDiamondToCash(int diamond)
    {
        return diamond * 50;
    }

    /// <summary>
    /// The inverse rate, rounded to the nearest whole number: 120 cash gives 2.
    /// </summary>
    public static int ConverCashToDiamond(int cash)
    {
        return Mathf.RoundToInt(cash * 0.02f);
    }
}
