using System;

public class LevelData
{
    public uint level;
    public double startingBal;
    public double bootAmount;
    public double potLimit;
    public double maxDailyBonus;
    public string title;

    /// <summary>
    /// Expects at least six strings in a fixed order. Conversion errors and a short array throw to
    /// the caller.
    /// </summary>
    public static LevelData ToObject(string[] jsonStr)
    {
        return new LevelData()
        {
            level = Convert.ToUInt32(jsonStr[0]),
            startingBal = Convert.ToDouble(jsonStr[1]),
            bootAmount = Convert.ToDouble(jsonStr[2]),
            potLimit = Convert.ToDouble(jsonStr[3]),
            maxDailyBonus = Convert.ToDouble(jsonStr[4]),
            title = jsonStr[5]
        };
    }
};
