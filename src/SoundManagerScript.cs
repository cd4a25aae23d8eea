using UnityEngine;

/// <summary>
/// Holds the scene's sound sources where every script can play them.
/// </summary>
public class SoundManagerScript : MonoBehaviour {

	public AudioSource buttonSource;
	public AudioSource playerSource;
	public AudioSource winSource;

	public static AudioSource buttonAudioSource;
	public static AudioSource playerAudioSource;
	public static AudioSource winAudioSource;

	void Awake() {
		buttonAudioSource = buttonSource;
		playerAudioSource = playerSource;
		winAudioSource = winSource;
	}
}
