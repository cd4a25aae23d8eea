using System;
using System.Globalization;

public class LevelData
{
    public uint level;
    public double startingBal;
    public double bootAmount;
    public double potLimit;
    public double maxDailyBonus;
    public string title;

    /// <summary>
    /// Expects at least six strings in a fixed order, amounts with a '.' decimal point whatever the
    /// device's locale. Conversion errors and a short array throw to the caller.
    /// </summary>
    public static LevelData ToObject(string[] jsonStr)
    {
        return new LevelData()
        {
            level = Convert.ToUInt32(jsonStr[0]),
            startingBal = Convert.ToDouble(jsonStr[1], CultureInfo.InvariantCulture),
            bootAmount = Convert.ToDouble(jsonStr[2], CultureInfo.InvariantCulture),
            potLimit = Convert.ToDouble(jsonStr[3], CultureInfo.InvariantCulture),
            maxDailyBonus = Convert.ToDouble(jsonStr[4], CultureInfo.InvariantCulture),
            title = jsonStr[5]
        };
    }
};
