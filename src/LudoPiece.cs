/*
 * Drives one Ludo piece's on-screen state and motion: it remembers its scene-placed local position
 * in Awake, tracks a grid coordinate, path position and taken-out/completed flags, and animates
 * moves with coroutines. setXY maps a grid cell to a local offset and slides there, and GoHome
 * resets the flags and slides back to the remembered start. Each coroutine raises its animating
 * flag while running so callers can poll it. Enable/Disable and SetSelected only change the button
 * and border visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LudoPiece : MonoBehaviour {
	 
	public int pieceNumber;
	int xCoord;
	int yCoord;
	
	public string color;
	public int position;
	bool takenOut;
	bool completed;

	Vector3 homePosition;
	public Image border;
	public Image piece;

	public bool isHomeAnimating;
	public bool isMoveAnimating;

	const int interpolateSteps = 10;

	public LudoPiece(int pieceNumber, string color){
		
		// Stored one higher than the argument, so an index of 0 becomes piece number 1.
		this.pieceNumber = pieceNumber+1;
		this.color = color;
		position = 0;
	}

	void Awake()
	{
		// Captured once, before any move, so GoHome always returns to where the piece sat in the
		// scene.
		homePosition = transform.localPosition;
	}

	public string getColor(){
		return this.color;
	}

	public int getPieceNumber()
	{
		return this.pieceNumber;
	}

	public int getX(){
		return this.xCoord;

	}

	public int getY()
	{
		return this.yCoord;
	}

	public IEnumerator GoHome()
	{
		xCoord = 0;
		yCoord = 0;
		position = 0;
		takenOut = false;

		float per = 0;
		float duration = 0.2f;

		var startpos = transform.localPosition;

		isHomeAnimating = true;

		// per runs 0, 0.1 … 0.9, so the loop never lands exactly on the target.
		for (int i =0;i < interpolateSteps; i++)
		{
			transform.localPosition = Vector3.Lerp(startpos, homePosition, per);
			per += 1.0f / interpolateSteps;
			yield return new WaitForSeconds(duration / interpolateSteps);
		}

		// Snaps to the exact target that the loop stops short of.
		transform.localPosition = homePosition;

		isHomeAnimating = false;
	}

	public IEnumerator setXY(int y, int x, float duration)
	{
		xCoord = x;
		yCoord = y;

		var trans = transform.localPosition;

		var startpos = trans;

		// Axes cross over: the x argument drives vertical offset. For setXY(2, 3, d), y becomes
		// -316 + 157 = -159 and x becomes -368 + 104 = -264.
		trans.y = -316 + (int)(xCoord * 52.467);
		trans.x = -368 + (int)(yCoord * 52.467);

		float per = 0;

		isMoveAnimating = true;

		// A duration of zero or less skips the slide and jumps straight to the cell.
		if (duration > 0) {
			for (int i = 0; i < interpolateSteps; i++) {
				transform.localPosition = Vector3.Lerp (startpos, trans, per);
				per += 1.0f / interpolateSteps;
				yield return new WaitForSeconds (duration / interpolateSteps);
			}
		}

		transform.localPosition = trans;

		isMoveAnimating = false;
		yield return null;


	}

	public void setTakenOut(bool mode)
	{
		takenOut = mode;
	}

	public bool isTakenOut()
	{
		return this.takenOut;
	}

	public void setCompleted(bool mode)
	{
		completed = mode;
	}

	public bool isCompleted()
	{
		return this.completed;
	}

	public void Disable()
	{
		GetComponent<Button> ().interactable = false;
		border.gameObject.SetActive (false);

	}

	public void Enable()
	{
		GetComponent<Button> ().interactable = true;
		border.gameObject.SetActive (true);
	}

	public void SetSelected(bool select)
	{

		if (select) {
			border.GetComponent<Image> ().color = Color.gray;

		} else {
			border.GetComponent<Image> ().color = Color.white;
		}
	}
}
