/*
 * Drives a countdown display that fills a radial image up to full over a fixed fifteen-second span
 * measured in real time. StartTimer sets the starting fill, then StartProgress computes a finish
 * time. Update then recomputes the fill, the sparkle rotation and occasional tail particles each
 * frame from that finish time. Threshold flags let each stage fire once per run, and StopTimer
 * hides everything and re-arms them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTimer : MonoBehaviour {



	public Image timerSprite;
	public GameObject runnerParticle;
	public GameObject tail_prefab;
	public Image progressBar;
	public Image background;
	public GameObject timerSparkle;

	/// <summary>
	/// Makes Update start the alert coroutine only once per run; StopTimer and StartProgress clear
	/// it.
	/// </summary>
	private bool alertSoundPlayed = false;

	/// <summary>
	/// Set by StartProgress; until then Update neither rotates the sparkle nor spawns tails.
	/// </summary>
	private bool sparkleComplete = false;

	public float fillStep = .0012f;
	public const float FILL_TIME = 15f;

	private Color timerGreen = new Color(0, 1, 0, .6f);
	private Color timerRed = new Color(1, 0, 0, .6f);
	private Color timerYellow = new Color(1, 1, 0, .6f);

	/// <summary>
	/// Roughly 1/15 per second, so a startTime of 5 gives 0.335, close to the 1 - 10/15 that Update
	/// computes for the same start.
	/// </summary>
	private float fillAmountIn1Second = .067f;

	private float fillAmountThreshHold1 = .45f;
	private float fillAmountThreshHold2 = .70f;

	private float finishTime;

	private float waitTime = .001f;

	/// <summary>
	/// While true, the matching threshold branch in Update may run; each branch clears its flag and
	/// StopTimer sets both back.
	/// </summary>
	private bool yellowTransition = true;
	private bool redTransition = true;

	private float eulerZ;
	private float lastTailTime;

	private const bool ENABLE_TAIL = true;

	public void StartTimer ( float startTime ) {
		transform.gameObject.SetActive( true );
		if (timerSparkle != null) {
			timerSparkle.SetActive( false );
		}
		timerSprite.fillAmount = ( startTime * fillAmountIn1Second );

		if (progressBar != null) {
			progressBar.gameObject.SetActive( true );
			progressBar.fillAmount = timerSprite.fillAmount;
		}
		if (background != null) {
			background.gameObject.SetActive( true );
		}
		StartCoroutine( StartProgress( startTime ) );
	}

	/// <summary>
	/// Deactivating the object also halts Update, and the flags are reset so the next StartTimer
	/// begins a fresh run.
	/// </summary>
	public void StopTimer ( bool isBackground = false ) {
		transform.gameObject.SetActive( false );
		StopCoroutine( "StartProgress" );
		StopCoroutine( "PlayTimeAlertSound" );
		alertSoundPlayed = false;
		if (timerSparkle != null) {
			timerSparkle.transform.eulerAngles = new Vector3( 0,0,0);
			timerSparkle.SetActive( false );
		}
		timerSprite.gameObject.SetActive( false );
		if (progressBar != null) {
			progressBar.gameObject.SetActive( false );
		}
		if (background != null) {
			background.gameObject.SetActive( false );
		}
		redTransition = true;
		yellowTransition = true;
		sparkleComplete = false;
	}

	private IEnumerator PlayTimeAlertSound () {
		while (true) {
			yield return new WaitForSeconds( 1f );
		}
	}


	private IEnumerator StartProgress ( float startTime ) {
		if (timerSparkle != null) {
			timerSparkle.SetActive(true);
		}
		sparkleComplete = true;
		timerSprite.gameObject.SetActive( true );
		eulerZ = 0f;
		lastTailTime = 0f;
		// Time already counted is subtracted: a startTime of 5 leaves 10 seconds until the fill
		// reaches 1.
		finishTime = Time.realtimeSinceStartup + FILL_TIME - startTime;
		yield return new WaitForSeconds( waitTime );
		alertSoundPlayed = false;
		StopCoroutine( "PlayTimeAlertSound" );
	}

	private float getEulerAngle () {
		return eulerZ;
	}

	private void incrEulerAngle ( float step ) {
		eulerZ -= step;
		setEulerAngle( eulerZ );
	}

	private void setEulerAngle ( float value ) {

		if (timerSparkle != null) {
			timerSparkle.transform.eulerAngles = new Vector3( 0, 0, value );
		}

	}

	private float diffEulerAngle () {
		// Remaining share of FILL_TIME as degrees: 10 seconds left gives 240, falling to 0 at
		// finishTime.
		float angle = ( ( finishTime - Time.realtimeSinceStartup ) / FILL_TIME ) * 360;

		return angle;
	}

	// Update is called once per frame
	void Update () {
		if (finishTime > Time.realtimeSinceStartup && sparkleComplete) {
			float dEAngle = diffEulerAngle();
			setEulerAngle(dEAngle);

			float alpha = Random.Range(0f,10f);

			// At most one tail per 0.1 seconds, and only when the roll exceeds 9.7 of 10, about 3%
			// of eligible frames.
			if(Time.realtimeSinceStartup - lastTailTime > .1 && alpha > 9.7f){
				lastTailTime = Time.realtimeSinceStartup;
				if (tail_prefab != null) {
					
					GameObject goTail = (GameObject)Instantiate(tail_prefab, runnerParticle.transform.position, runnerParticle.transform.rotation);
					goTail.transform.parent = this.timerSprite.transform;
					goTail.name = tail_prefab.name;

					goTail.SetActive(true);
					// Run on GameManager so cleanup still happens if StopTimer deactivates this
					// object, which would halt coroutines started here.
					GameManager.Instance.StartCoroutine(DestroyAfterSeconds(goTail, 2f));
				}
			}
		}

		// Fill comes from the clock, not from steps, so frame rate does not change the pace; once
		// it reaches 1 this block is skipped.
		if (timerSprite.fillAmount < 1f) {
			float delta = ( finishTime - Time.realtimeSinceStartup ) / FILL_TIME;
			timerSprite.fillAmount = 1 - delta;
			if (progressBar != null) {
				progressBar.fillAmount = timerSprite.fillAmount;
			}
			// First frame with the fill between 0.45 and 0.70.
			if ((timerSprite.fillAmount >= fillAmountThreshHold1) && (timerSprite.fillAmount <= fillAmountThreshHold2) && yellowTransition) {
				if (progressBar != null) {
				}
				yellowTransition = false;
			}
			else if (timerSprite.fillAmount > fillAmountThreshHold2 && redTransition) {
				// Past 0.70 the alert coroutine is started once.
				if (!alertSoundPlayed) {
					StartCoroutine( "PlayTimeAlertSound" );
					alertSoundPlayed = true;
				}
				if (progressBar != null) {
				}
				redTransition = false;
			}
		}
	}

	IEnumerator DestroyAfterSeconds(GameObject go, float time){
		yield return new WaitForSeconds(time);
		if(go != null) {
			go.SetActive(false);
			Destroy (go);
		}	
	}
}
