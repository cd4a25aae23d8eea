/*
 * Handles the hardware back key and app pause or resume. Escape asks every object tagged Popup to
 * close itself, and quits only when none is open and the loaded scene is the main menu, login or
 * loading scene. Pausing sets GenericConstants.AppBackground and sends ResetAutoPackCount to the
 * registered game. Resuming clears the flag and sends ReloadGame, and the game view updates seats
 * differently while the flag is set.
 */
using UnityEngine;

public class HandleNativeKeys : MonoBehaviour {
    public string FLURRY_ID = string.Empty;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject[] popupObjs = GameObject.FindGameObjectsWithTag("Popup");
            if(popupObjs.Length > 0)
            {
                foreach(GameObject popupObj in popupObjs)
                {
                    // DontRequireReceiver lets popups without a ClosePopup method pass silently.
                    popupObj.gameObject.SendMessage("ClosePopup", null, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                if (Application.loadedLevelName == "Main Menu" || Application.loadedLevelName == "Login" || Application.loadedLevelName == "loading")
                {
                    Application.Quit();
                }
                else
                {

                }
            }
        }
    }

    public void OnApplicationPause(bool paused)
    {
        // you'll be notified whenever your app resumes
        if(paused)
        {
            Utilities.Log("application going to background...");
			if(GameManager.Instance.GetGame()){
				GameManager.Instance.GetGame().SendMessage("ResetAutoPackCount");
			}
            GenericConstants.AppBackground = true;
        }
        else
        {
            Utilities.Log("application coming to foreground...");
            GenericConstants.AppBackground = false;
            
            if(GameManager.Instance.GetGame()){
                GameManager.Instance.GetGame().SendMessage("ReloadGame");
            }
        }
    }

    // Use this for initialization
    public void Start()
    {
        Utilities.Log("application started");
    }

    public void OnApplicationQuit()
    {
        Utilities.Log("application ended");
    }
}
