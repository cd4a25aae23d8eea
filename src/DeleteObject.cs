/*
 * Destroys or deactivates the object assigned to go, logging first; Dummy does nothing.
 */
using UnityEngine;

public class DeleteObject : MonoBehaviour {

	public GameObject go;

	public void DeleteGameObject() {
		Debug.Log("Deleting game object...");
		Destroy(go);
	}

	public void DisableGameObject () {
		Debug.Log ("Disabling game object...");
		go.SetActive (false);
	}

	public void Dummy () {

	}
}
