/*
 * Shows a text message at a fixed position and, when closeAfter is positive, destroys the whole
 * toaster object after that many seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Toaster : MonoBehaviour {

	public float startX;
	public float startY;
	public float endX;
	public float endY;

	public Text content;
	public Button acceptBtn;

	private bool toasterVisible = false;

	void Awake()
	{
		content.text = string.Empty;
	}



	public void ShowToaster(string text, float duration =2f, float closeAfter =2f )
	{
		this.gameObject.transform.position = new Vector3(0, 2, 0);
		content.text = text;
		if (closeAfter > 0) {
			StartCoroutine( CloseToasterAfter( duration, closeAfter ) );
		}
	}

	IEnumerator CloseToasterAfter(float duration,float closeAfter)
	{
		toasterVisible = true;


		yield return new WaitForSeconds( closeAfter);

		CloseToaster();

	}
	public void CloseToaster()
	{
		// Only a toaster whose close timer started passes, so one shown with closeAfter of zero or
		// less stays until DestroyToaster is called.
		if (!toasterVisible) {
			return;
		}

		toasterVisible = false;
		DestroyToaster();
	}

	public void DestroyToaster()
	{
		Destroy(this.gameObject);
	}
}
