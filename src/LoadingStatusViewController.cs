/*
 * Shows loading text on a panel, either one message or a sequence held for a set time each. A
 * separate one-second connecting notice hides the panel again afterwards.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LoadingStatusViewController : MonoBehaviour {

	// Texts
	public Text message;

	public Text onlineTextCentre;

	public void ShowStatusEvery(string[] messages, float duration = 1.0f)
	{
        if (onlineTextCentre != null)
        {
            onlineTextCentre.gameObject.SetActive(false);
        }

        this.gameObject.SetActive (true);
		message.text = string.Empty;

		StartCoroutine (ShowStatusRoutine (messages, duration));
	}

    /// <summary>
    /// Each message stays for duration seconds. For example, three messages at 1.0 leave the last
    /// one showing from 2 s on, and nothing clears it.
    /// </summary>
    IEnumerator ShowStatusRoutine(string[] messages, float duration)
    {
        foreach (string msg in messages)
        {
            message.text = msg;
            yield return new WaitForSeconds(duration);
        }
    }

    public void ShowStatus(string msg)
    {
        this.gameObject.SetActive (true);
        message.text = msg;
    }

    public void showFBlogin()
    {
        this.gameObject.SetActive (true);
        StartCoroutine(showFBloginStatus());
    }

    /// <summary>
    /// Needs onlineTextCentre assigned, unlike ShowStatusEvery, which checks for null first.
    /// </summary>
    IEnumerator showFBloginStatus()
    {
        message.text = "Connecting to FB";
        onlineTextCentre.gameObject.SetActive(false);
        this.gameObject.SetActive (true);
        yield return new WaitForSeconds (1.0f);
        this.gameObject.SetActive (false);
        onlineTextCentre.gameObject.SetActive(true);
    }
}
