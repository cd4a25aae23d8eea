/// <summary>
/// Pairs a LudoPiece with an int dice number in one plain holder.
/// </summary>
public class BestCombination
{
    public LudoPiece piece;
    public int diceNumber;
};
