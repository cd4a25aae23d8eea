using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seat's dice: a short roll of changing faces, then the number rolled stays shown.
/// </summary>
public class Dice : MonoBehaviour {

	public Image face;
	public Sprite[] faces;
	public int number;

	const int rollingFaces = 6;
	const float faceTime = 0.05f;

	public IEnumerator Roll(int dnum)
	{
		for (int i = 0; i < rollingFaces; i++)
		{
			Show(Random.Range(1, 7));
			yield return new WaitForSeconds(faceTime);
		}
		Show(dnum);
	}

	void Show(int num)
	{
		number = num;
		face.sprite = faces[num - 1];
	}
}
