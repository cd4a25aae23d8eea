/*
 * Drives the main menu screen: Start shows the main panel, hides the offline and private panels
 * and the back button, then fetches a remote status text that can close the app. Button handlers
 * set the player count on GameManager and start its offline game coroutine. The popupOpen flag
 * stops the offline panel and the one-player button from acting while that panel is open, and
 * BackToMainMenu clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    bool ignoreClickEvents;
    float timeOfLastClick;
    public LoadingStatusViewController statusController;

    public GameObject MainMenu;
    public GameObject OfflineMenu;
    public GameObject PrivateMenu;
    public Button backButton;

    public List<Image> buttonBarImage;
    public List<Image> checkMark;
    public Sprite selectedBar;
    public Sprite deselectedBar;
    bool popupOpen = false;
    public MenuStates menuSelected;

    public Text levelText;

    void Start()
    {
        MainMenu.SetActive(true);
        OfflineMenu.SetActive(false);
        PrivateMenu.SetActive(false);
        backButton.gameObject.SetActive(false);
        StartCoroutine(LoadStatus());
    }
    IEnumerator LoadStatus()
    {
        WWW www = new WWW("http://gamecontent.example/gamecontent/status.txt");
        yield return www;

        // A failed fetch is ignored and the app keeps running.
        if (www.error != null)
        {
        }
        else
        {
            string status = www.text;
            // Any "0" anywhere in the text quits, so "10" quits as well.
            if (status.Contains("0"))
            {
                quit();
            }
        }
    }
    void Update()
    {
        // Unity also reports Android's back button as Escape, so both quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            quit();
        }
    }

    public void SwitchToOffline()
    {
        if (popupOpen)
            return;
        // Two players is the default until a bar button picks another count.
        GameManager.Instance.howManyPlayers = 2;
        OfflineMenu.SetActive(true);
        popupOpen = true;
    }

    public void SwitchToPrivate()
    {
    }

    public void BackToMainMenu()
    {
        backButton.gameObject.SetActive(false);
        MainMenu.SetActive(true);
        OfflineMenu.SetActive(false);
        PrivateMenu.SetActive(false);
        popupOpen = false;
    }

    public void play_Offline()
    {
        SoundManagerScript.buttonAudioSource.Play();
        StartCoroutine(GameManager.Instance.PlayOffline());
    }

    public void one_player()
    {
        if (popupOpen)
            return;
        SoundManagerScript.buttonAudioSource.Play();
        GameManager.Instance.howManyPlayers = 1;
        StartCoroutine(GameManager.Instance.PlayOffline());
    }

    public void Multiplayer()
    {
    }

    /// <summary>
    /// The num argument is a player count mapped to index num - 2, so 3 selects the second bar; the
    /// lists need three entries and num must be 2 to 4.
    /// </summary>
    public void OfflineButtonBarClick(int num)
    {
        if (menuSelected == MenuStates.PRIVATEMENU)
            return;
        GameManager.Instance.howManyPlayers = num;

        for (int k = 0; k < 3; k++)
        {
            buttonBarImage[k].GetComponent<Image>().sprite = deselectedBar;
            checkMark[k].gameObject.SetActive(false);
        }

        buttonBarImage[num - 2].GetComponent<Image>().sprite = selectedBar;
        checkMark[num - 2].gameObject.SetActive(true);
    }

    public void quit()
    {
        SoundManagerScript.buttonAudioSource.Play();
        Application.Quit();
    }

    /// <summary>
    /// Deletes the first-time-login preference whatever the argument.
    /// </summary>
    void EnableInstantGameHB(bool show = true)
    {
        Utilities.DeletePreference(GenericConstants.FIRST_TIME_LOGIN);
    }



}
