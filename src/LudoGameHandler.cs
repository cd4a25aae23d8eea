using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the board of the Game scene: dice, moves, captures and the win. Slots are
/// GameViewController's (0 playerMe to 3 playerOther3). In an offline game it runs the whole game
/// itself; otherwise the table tells it each roll, move and turn.
/// </summary>
public class LudoGameHandler : MonoBehaviour {

	/// <summary>
	/// Slot 0's 52 track squares as (column, row), from its start square. Slot k's squares are these
	/// turned k quarter turns clockwise about the centre (7,7).
	/// </summary>
	static readonly int[,] TRACK = {
		{6,1}, {6,2}, {6,3}, {6,4}, {6,5}, {5,6}, {4,6}, {3,6}, {2,6}, {1,6}, {0,6}, {0,7}, {0,8},
		{1,8}, {2,8}, {3,8}, {4,8}, {5,8}, {6,9}, {6,10}, {6,11}, {6,12}, {6,13}, {6,14}, {7,14}, {8,14},
		{8,13}, {8,12}, {8,11}, {8,10}, {8,9}, {9,8}, {10,8}, {11,8}, {12,8}, {13,8}, {14,8}, {14,7}, {14,6},
		{13,6}, {12,6}, {11,6}, {10,6}, {9,6}, {8,5}, {8,4}, {8,3}, {8,2}, {8,1}, {8,0}, {7,0}, {6,0}
	};
	static readonly int[] SAFE_SQUARES = { 0, 8, 13, 21, 26, 34, 39, 47 };
	const int TRACK_END = 51;
	const int FINISHED = 57;
	const float STEP_TIME = 0.1f;
	const float COMPUTER_DELAY = 1f;

	string[] sceneColors;
	List<int> seatsInPlay = new List<int>();
	List<LudoPiece> movable = new List<LudoPiece>();
	int current;
	int posn;
	int rolled;
	int rolls;
	int computerSlot = -1;
	bool offline;
	bool busy;
	bool gameOver;

	GameViewController Game
	{
		get { return GameManager.Instance.GetGame(); }
	}

	LudoPlayer Board(int slot)
	{
		Player[] seats = { Game.playerMe, Game.playerOther1, Game.playerOther2, Game.playerOther3 };
		return seats[slot].ludoplayer;
	}

	void Start()
	{
		for (int slot = 0; slot < 4; slot++)
		{
			int tapped = slot;
			Board(slot).diceIndicators[0].onClick.AddListener(() => OnDiceTapped(tapped));
			foreach (LudoPiece piece in Board(slot).piece)
			{
				LudoPiece tappedPiece = piece;
				piece.GetComponent<Button>().onClick.AddListener(() => OnPieceTapped(tappedPiece));
			}
		}
		if (GameManager.Instance.GType == GameConstants.GAME_TYPE_OFFLINE)
		{
			StartOffline(GameManager.Instance.howManyPlayers);
		}
	}

	/// <summary>
	/// Seats in play: 1 or 2 players use slots 0 and 2 (with one player slot 2 is the computer),
	/// 3 use slots 0 to 2, 4 use all four. Slot 0 starts.
	/// </summary>
	void StartOffline(int howManyPlayers)
	{
		offline = true;
		SetUpBoard(0);
		seatsInPlay = howManyPlayers <= 2 ? new List<int> { 0, 2 } : howManyPlayers == 3 ? new List<int> { 0, 1, 2 } : new List<int> { 0, 1, 2, 3 };
		computerSlot = howManyPlayers == 1 ? 2 : -1;
		for (int slot = 0; slot < 4; slot++)
		{
			Board(slot).gameObject.SetActive(seatsInPlay.Contains(slot));
		}
		Utilities.Log("Offline game for " + howManyPlayers + " players");
		SlotTurn(0);
	}

	/// <summary>
	/// posn is the local player's seat on the server: slot i plays colour (posn + i) % 4.
	/// </summary>
	public void SetUpBoard(int posn)
	{
		this.posn = posn;
		if (sceneColors == null)
		{
			sceneColors = new string[4];
			for (int slot = 0; slot < 4; slot++) sceneColors[slot] = Board(slot).color;
		}
		for (int slot = 0; slot < 4; slot++)
		{
			LudoPlayer board = Board(slot);
			board.color = sceneColors[(posn + slot) % 4];
			foreach (LudoPiece piece in board.piece) piece.color = board.color;
		}
	}

	/// <summary>
	/// The turn goes to the slot that server position sits in, as GameViewController seats it.
	/// </summary>
	public void TurnChanged(int position)
	{
		SlotTurn((4 - posn + position) % 4);
	}

	/// <summary>
	/// That slot's dice becomes the one to tap (the computer's only shows its turn); the others'
	/// are off, and so are all pieces.
	/// </summary>
	void SlotTurn(int seat)
	{
		current = seat;
		movable.Clear();
		for (int slot = 0; slot < 4; slot++)
		{
			Board(slot).diceIndicators[0].interactable = slot == seat && !gameOver;
			foreach (LudoPiece piece in Board(slot).piece) piece.Disable();
		}
		if (seat == computerSlot && !gameOver)
		{
			StartCoroutine(ComputerTurn());
		}
	}

	void OnDiceTapped(int slot)
	{
		if (busy || gameOver || slot != current || slot == computerSlot || movable.Count > 0)
			return;
		LudoPlayer board = Board(slot);
		board.rollDice();
		DiceRollWithdnum(board.getNumberRolled());
		Game.SendDiceRollToServer(board.getNumberRolled());
	}

	/// <summary>
	/// The current seat's dice rolls and shows dnum; the move follows.
	/// </summary>
	public void DiceRollWithdnum(int dnum)
	{
		if (busy || gameOver)
			return;
		busy = true;
		rolled = dnum;
		rolls++;
		Board(current).hasRolledSix = dnum == 6;
		Board(current).diceIndicators[0].interactable = false;
		StartCoroutine(RollDice(dnum));
	}

	IEnumerator RollDice(int dnum)
	{
		LudoPlayer board = Board(current);
		Utilities.Log(board.tostring() + " rolled " + dnum);
		yield return board.diceNumbers[0].Roll(dnum);
		Game.DiceRollAnimationDone();
		busy = false;
		movable = MovablePieces(board, dnum);
		if (movable.Count == 0)
		{
			Utilities.Log(board.tostring() + " can't move");
			EndTurn();
		}
		else if (current == computerSlot)
		{
			yield return new WaitForSeconds(COMPUTER_DELAY / 2);
			MoveOpponent(BestMove(current, movable, dnum).piece.pieceNumber);
		}
		else
		{
			foreach (LudoPiece piece in board.piece)
			{
				if (movable.Contains(piece)) piece.Enable(); else piece.Disable();
			}
		}
	}

	void OnPieceTapped(LudoPiece piece)
	{
		if (busy || gameOver || current == computerSlot || !movable.Contains(piece))
			return;
		Game.SendPieceMoveToServer(piece.pieceNumber);
		MoveOpponent(piece.pieceNumber);
	}

	/// <summary>
	/// The current seat's piece with that pieceNumber moves by the last roll; -1 is no move.
	/// </summary>
	public void MoveOpponent(int pieceNumber)
	{
		if (pieceNumber == -1)
		{
			EndTurn();
			return;
		}
		LudoPiece piece = System.Array.Find(Board(current).piece, p => p.pieceNumber == pieceNumber);
		if (busy || piece == null)
			return;
		busy = true;
		foreach (LudoPiece p in Board(current).piece) p.Disable();
		movable.Clear();
		StartCoroutine(MovePiece(current, piece, rolled));
	}

	IEnumerator MovePiece(int slot, LudoPiece piece, int dnum)
	{
		LudoPlayer board = Board(slot);
		int steps = piece.position == 0 ? 1 : dnum;
		piece.setTakenOut(true);
		for (int i = 0; i < steps; i++)
		{
			piece.position++;
			int[] cell = Cell(slot, piece.position);
			yield return piece.setXY(cell[0], cell[1], STEP_TIME);
		}
		Utilities.Log(board.tostring() + " moved piece " + piece.pieceNumber + " to " + piece.position);
		if (piece.position == FINISHED)
		{
			piece.setCompleted(true);
		}
		foreach (LudoPiece victim in PiecesCaptured(slot, piece.position))
		{
			Utilities.Log(board.tostring() + " captured a " + victim.getColor() + " piece " + victim.pieceNumber);
			victim.StartCoroutine(victim.GoHome());
		}
		busy = false;
		if (board.hasWon())
		{
			gameOver = true;
			board.winScreen.SetActive(true);
			Utilities.Log(board.tostring() + " wins");
			SlotTurn(slot);
			yield break;
		}
		EndTurn();
	}

	/// <summary>
	/// A 6 gives the same seat another roll; otherwise the next seat in play takes the turn.
	/// Online the table changes turns.
	/// </summary>
	void EndTurn()
	{
		if (!offline || gameOver)
			return;
		if (Board(current).hasRolledSix)
		{
			SlotTurn(current);
		}
		else
		{
			SlotTurn(seatsInPlay[(seatsInPlay.IndexOf(current) + 1) % seatsInPlay.Count]);
		}
	}

	/// <summary>
	/// Rolls for the computer after a short pause, unless its dice was rolled in the meantime.
	/// </summary>
	IEnumerator ComputerTurn()
	{
		int rollsBefore = rolls;
		yield return new WaitForSeconds(COMPUTER_DELAY);
		if (rolls != rollsBefore || current != computerSlot)
			yield break;
		LudoPlayer board = Board(computerSlot);
		board.rollDice();
		DiceRollWithdnum(board.getNumberRolled());
	}

	/// <summary>
	/// A piece leaves the yard only on a 6 and never moves past the finish.
	/// </summary>
	List<LudoPiece> MovablePieces(LudoPlayer board, int dnum)
	{
		List<LudoPiece> pieces = new List<LudoPiece>();
		foreach (LudoPiece piece in board.piece)
		{
			if (piece.position == 0 ? dnum == 6 : piece.position + dnum <= FINISHED)
				pieces.Add(piece);
		}
		return pieces;
	}

	/// <summary>
	/// The computer's move: a capture first, then finishing a piece, then leaving the yard, then
	/// landing on a safe square, then the piece furthest on; ties go to the lower piece number.
	/// </summary>
	BestCombination BestMove(int slot, List<LudoPiece> pieces, int dnum)
	{
		BestCombination best = null;
		int bestScore = -1;
		foreach (LudoPiece piece in pieces)
		{
			int target = piece.position == 0 ? 1 : piece.position + dnum;
			int score = piece.position;
			if (PiecesCaptured(slot, target).Count > 0) score += 10000;
			if (target == FINISHED) score += 1000;
			if (piece.position == 0) score += 500;
			if (target <= TRACK_END && IsSafe(Square(slot, target))) score += 100;
			if (score > bestScore)
			{
				bestScore = score;
				best = new BestCombination { piece = piece, diceNumber = dnum };
			}
		}
		return best;
	}

	/// <summary>
	/// Pieces of other seats on the track square that position reaches, unless it is safe.
	/// </summary>
	List<LudoPiece> PiecesCaptured(int slot, int position)
	{
		List<LudoPiece> captured = new List<LudoPiece>();
		if (position > TRACK_END || IsSafe(Square(slot, position)))
			return captured;
		foreach (int other in seatsInPlay)
		{
			if (other == slot) continue;
			foreach (LudoPiece piece in Board(other).piece)
			{
				if (piece.position >= 1 && piece.position <= TRACK_END && Square(other, piece.position) == Square(slot, position))
					captured.Add(piece);
			}
		}
		return captured;
	}

	static int Square(int slot, int position)
	{
		return (position - 1 + 13 * slot) % 52;
	}

	static bool IsSafe(int square)
	{
		return System.Array.IndexOf(SAFE_SQUARES, square) >= 0;
	}

	/// <summary>
	/// Board (column, row) of a position: 1 to 51 on the track, 52 to 56 the home column, 57 done.
	/// </summary>
	static int[] Cell(int slot, int position)
	{
		int column = position <= TRACK_END ? TRACK[position - 1, 0] : 7;
		int row = position <= TRACK_END ? TRACK[position - 1, 1] : position - TRACK_END;
		for (int turn = 0; turn < slot; turn++)
		{
			int c = column;
			column = row;
			row = 14 - c;
		}
		return new int[] { column, row };
	}
}
