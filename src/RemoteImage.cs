/*
 * Switches on its own game object as a loader, then starts a NetworkUtil coroutine that loads the
 * URL's picture into a UI Image.
 */
using UnityEngine;
using UnityEngine.UI;
public class RemoteImage : MonoBehaviour{
	public void EnableLoader(){
		gameObject.SetActive(true);
	}
	public void DisableLoader(){
		gameObject.SetActive(false);
	}
	public void LoadPicToUITexure(string url, UnityEngine.UI.Image texture,int count=0){
		EnableLoader();
		StartCoroutine(NetworkUtil.Instance.LoadPicToUITexure(url,texture,count,this));
	}
}
