/*
 * Holds one player's color, pieces, UI references and latest die roll. rollDice stores a value
 * from 1 to 6, since Random.Range with integers excludes its upper bound. hasWon checks the first
 * four pieces and returns false at the first unfinished one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LudoPlayer : MonoBehaviour {
	public string color;
	private int numberRolled;
	public bool hasRolledSix;

	public LudoPiece[] piece;
	public Button[] diceIndicators;
	public Dice[] diceNumbers;
	public GameObject winScreen;
	public Image diceIndicatorsBg;
	public Image frame;
	public Image subDiceTapHelper;

	public LudoPlayer(string color){



	}

	public void rollDice()
	{
		numberRolled = Random.Range(1, 7);
	}

	public LudoPiece getPiece(int pieceNumber){
		return this.piece[pieceNumber];
	}

	public string getColor(){
		return color;
	} 

	public int getNumberRolled(){
		return numberRolled;
	}

	public string tostring(){
		return "Player " + color;
	}

	public bool hasWon(){
		for (int a=0;a<4;a++){
			if (piece[a].isCompleted() == false){
				return false;
			}
		}

		return true;

	}
}
