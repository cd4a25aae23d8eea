/*
 * Plays Ludo on the game table through the SceneTest helpers: Roll forces a die value for the seat
 * whose turn it is, Tap presses a piece, Seat gives the current seat (-1 once the game is over)
 * and Won the winning seat (below zero while none has won). Tests start offline games of two to
 * four players or a one-player game against the computer, then set piece positions directly and
 * check leaving the yard, the exact finish at 57, captures and safe squares, the end of play after
 * a win, and which piece the computer chooses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : SceneTest
{
    /// <summary>
    /// Cycled by turn number so every game plays out the same way; the sixes let pieces leave the
    /// yard.
    /// </summary>
    static readonly int[] Rolls = { 6, 5, 3, 6, 2, 4, 1, 6, 6, 3, 5, 2 };

    [Theory]
    [InlineData(2, new[] { 0, 2 })]
    [InlineData(3, new[] { 0, 1, 2 })]
    [InlineData(4, new[] { 0, 1, 2, 3 })]
    public void OfflineGamePlaysToAWinner(int players, int[] seats)
    {
        StartOffline(players);
        // Two players take the opposite corners 0 and 2; three take 0, 1 and 2.
        Assert.Equal(seats, Enumerable.Range(0, 4).Where(s => Corner(s).gameObject.activeSelf));
        Assert.True(Table.playerMe.gameObject.activeSelf);
        Assert.False(Table.playerMe.playerPic.gameObject.activeSelf);
        int turn = 0;
        // The 3000-turn cap stops a game that never ends from looping forever; when no piece of
        // the seat can move, nothing is tapped and the turn just passes.
        while (Won() < 0 && turn < 3000)
        {
            int seat = Seat();
            Assert.Contains(seat, seats);
            Roll(Rolls[turn++ % Rolls.Length]);
            LudoPiece piece = Corner(seat).piece.FirstOrDefault(p => p.GetComponent<Button>().interactable);
            if (piece != null) Tap(piece);
        }
        Assert.Contains(Won(), seats);
        Assert.True(Corner(Won()).hasWon());
        Assert.Equal(-1, Seat());
    }

    [Fact]
    public void ComputerRollsAndMovesByItself()
    {
        // A fixed seed makes the computer's play repeat from run to run.
        UnityEngine.Random.InitState(1);
        Assert.True(Host.Tap("One Player"));
        RunUntil(() => Table != null && Seat() == 0);
        Assert.True(Table.playerOther2.gameObject.activeSelf);
        Assert.Equal(Table.playerOther2.statusLbl.text, Table.playerOther2.Name);
        Assert.EndsWith(" picture", Table.playerOther2.playerPic.sprite.name);
        Assert.StartsWith(Table.playerOther2.statusLbl.text, Table.playerOther2.playerPic.sprite.name);
        // Rolling 1 with every piece in the yard gives the human no move, which hands the turn to
        // seat 2; the loop waits for the computer to play on its own until one of its pieces is
        // out, for at most 40 turns.
        for (int turn = 0; turn < 40 && Corner(2).piece.All(p => p.position == 0); turn++)
        {
            Roll(1);
            Assert.Equal(2, Seat());
            Assert.True(Host.Tap("Yellow Dice"));
            Assert.True(Corner(2).diceIndicators[0].interactable);
            RunUntil(() => Seat() == 0, 60);
        }
        Assert.Contains(Corner(2).piece, p => p.position > 0);
    }

    [Fact]
    public void PieceLeavesTheYardOnlyOnASix()
    {
        StartOffline(2);
        // A 5 cannot take a piece out of the yard, so the turn passes straight to seat 2.
        Roll(5);
        Assert.Equal(2, Seat());
        // After a 6 every yard piece may be chosen; the chosen one starts at position 1, and the
        // turn stays with seat 2.
        Roll(6);
        Assert.All(Corner(2).piece, p => Assert.True(p.GetComponent<Button>().interactable));
        Tap(Corner(2).piece[1]);
        Assert.Equal(1, Corner(2).piece[1].position);
        Assert.True(Corner(2).piece[1].isTakenOut());
        Assert.Equal(2, Seat());
    }

    [Fact]
    public void PieceNeverPassesTheFinishAndFinishesOnIt()
    {
        StartOffline(2);
        LudoPiece piece = Corner(0).piece[0];
        piece.position = 55;
        // 55 + 3 would pass 57, so no move is allowed and the turn passes; seat 2 wastes a 1, then
        // 55 + 2 lands exactly on 57 and the piece is completed.
        Roll(3);
        Assert.Equal(2, Seat());
        Roll(1);
        Roll(2);
        Tap(piece);
        Assert.Equal(57, piece.position);
        Assert.True(piece.isCompleted());
    }

    [Fact]
    public void LandingCapturesExceptOnSafeSquares()
    {
        StartOffline(2);
        LudoPiece red = Corner(0).piece[0], onTrack = Corner(2).piece[0], onSafe = Corner(2).piece[1];
        // Positions count from each seat's own start, and the opposite corner starts 26 squares
        // on: red at 1 + 3 = 4 is yellow's 30 (30 - 26 = 4), so the yellow piece is sent back to
        // the yard.
        red.position = 1;
        onTrack.position = 30;
        Roll(3);
        Tap(red);
        Assert.Equal(0, onTrack.position);
        Assert.False(onTrack.isTakenOut());
        Roll(1);
        // Red then goes from 4 to 4 + 5 = 9, the same square as yellow's 35 (35 - 26 = 9); being a
        // safe square, nothing is captured there.
        onSafe.position = 35;
        Roll(5);
        Tap(red);
        Assert.Equal(9, red.position);
        Assert.Equal(35, onSafe.position);
    }

    [Fact]
    public void WinnerShowsAndNoMoreRollsAreTaken()
    {
        StartOffline(4);
        LudoPiece[] pieces = Corner(0).piece;
        for (int i = 0; i < 3; i++)
        {
            pieces[i].position = 57;
            pieces[i].setCompleted(true);
        }
        // With three pieces already home, 56 + 1 = 57 finishes the fourth and gives seat 0 the
        // win.
        pieces[3].position = 56;
        Roll(1);
        Tap(pieces[3]);
        Assert.Equal(0, Won());
        Assert.True(Corner(0).winScreen.activeSelf);
        // A roll after the win is ignored: no seat holds the turn and seat 0's die still reads 1.
        Table.ludoHandler.DiceRollWithdnum(6);
        Host.Run(2);
        Assert.Equal(-1, Seat());
        Assert.Equal(1, Corner(0).diceNumbers[0].number);
    }

    [Theory]
    [InlineData(new[] { 20, 0, 51, 12 }, 6, 4)]   // a capture first: 12 + 6 lands on the red piece
    [InlineData(new[] { 20, 0, 51, 13 }, 6, 3)]   // then finishing at 57
    [InlineData(new[] { 20, 0, 40, 13 }, 6, 2)]   // then leaving the yard
    [InlineData(new[] { 20, 6, 41, 13 }, 3, 2)]   // then a safe square: 6 + 3 is eight past the start
    [InlineData(new[] { 20, 7, 41, 13 }, 3, 3)]   // then the piece furthest on
    [InlineData(new[] { 3, 7, 7, 5 }, 1, 2)]      // ties go to the lower piece number
    public void ComputerPicksItsBestCombination(int[] positions, int dnum, int expected)
    {
        Assert.True(Host.Tap("One Player"));
        RunUntil(() => Table != null && Seat() == 0);
        for (int i = 0; i < 4; i++) Corner(2).piece[i].position = positions[i];
        // Red's 43 moved by 1 stands at 44, which yellow reaches from 18 (18 + 26 = 44), so in the
        // first case piece 4 at 12 can capture with a 6.
        Corner(0).piece[0].position = 43;
        Roll(1);
        Tap(Corner(0).piece[0]);
        Assert.Equal(2, Seat());
        int[] before = Corner(2).piece.Select(p => p.position).ToArray();
        Table.ludoHandler.DiceRollWithdnum(dnum);
        // Waits for any yellow piece to move, then requires that exactly one moved and that it is
        // the expected one.
        RunUntil(() => Corner(2).piece.Any(p => p.position != before[p.pieceNumber - 1]));
        Assert.Equal(new[] { expected }, Corner(2).piece.Where(p => p.position != before[p.pieceNumber - 1]).Select(p => p.pieceNumber));
    }
}
