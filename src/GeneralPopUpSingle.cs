/*
 * Shows one of several prepared pop-up panels through a single instance reached by static calls.
 * Awake stores the instance and hides it, and OnDestroy clears it, so ShowPopUp works only in
 * between. ShowPopUp picks a panel from the text set, fills the shared title and OK labels and
 * keeps the OK callback. Hiding the object later runs OnDisable, which drops the callbacks and
 * resets the time scale.
 */
using System;
using UnityEngine;
using Game.SlotGame.Server;

public class GeneralPopUpSingle : MonoBehaviour
{
    public UILabel title;
    public UILabel okLbl;

    public static GeneralPopUpSingle instance;
    Action okCallBack;
    Action cancelCallBack;
    public GameObject[] popUps;

    /// <summary>
    /// Index of the shown panel; it keeps its previous value when the text set matches none of the
    /// constants.
    /// </summary>
    private int currentPopUp;

    void Awake()
    {
        instance = this;
        instance.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The panel shown before is hidden first, as the pop-up may still be open.
    /// </summary>
    public static void ShowPopUp(PopUpStrings texts, Action okCallBack = null)
    {
        instance.gameObject.SetActive(true);
        instance.popUps[instance.currentPopUp].SetActive(false);
        instance.SetCurrentPopUp(texts);
        instance.popUps[instance.currentPopUp].SetActive(true);
        instance.title.text = texts.title;
        instance.okLbl.text = texts.ok;
        instance.okCallBack = okCallBack;
    }

    /// <summary>
    /// Maps each known text set to a fixed panel slot, e.g. NO_INTERNET selects popUps[1];
    /// NEW_UPDATE uses slot 8, so popUps needs at least nine entries.
    /// </summary>
    private void SetCurrentPopUp(PopUpStrings popUpType)
    {
        if (popUpType == PopUpConstants.CONNECTION_LOST)
        {
            currentPopUp = 0;
        }
        else if (popUpType == PopUpConstants.DOWNLOAD_FAIL_NET)
        {
            currentPopUp = 2;
        }

        else if (popUpType == PopUpConstants.DOWNLOAD_FAIL_SPACE)
        {
            currentPopUp = 5;
        }

        else if (popUpType == PopUpConstants.MAINTAINENANCE)
        {
            currentPopUp = 6;
        }

        else if (popUpType == PopUpConstants.MULTI_LOGIN)
        {
            currentPopUp = 4;
        }

        else if (popUpType == PopUpConstants.NEW_UPDATE)
        {
            currentPopUp = 8;
        }

        else if (popUpType == PopUpConstants.NO_INTERNET)
        {
            currentPopUp = 1;       
        }

        else if (popUpType == PopUpConstants.NO_NET_COINS_SAVED)
        {
            currentPopUp = 3;
        }
        else if (popUpType == PopUpConstants.PRE_MAINTAINENANCE)
        {
            currentPopUp = 7;
        }
    }


    /// <summary>
    /// Runs whenever the pop-up is hidden, so a later ShowPopUp never inherits an old OK handler.
    /// </summary>
    private void OnDisable()
    {
        okCallBack = null;
        cancelCallBack = null;
        popUps[currentPopUp].SetActive(false);
        Time.timeScale = 1;

    }

    /// <summary>
    /// Dispatches on the clicked object's name; when an OK callback was given, the pop-up stays
    /// open and that callback must close it.
    /// </summary>
    public void OnButtonClick(GameObject button)
    {
        switch (button.name)
        {
            case "CancelButton":
                if (cancelCallBack != null)
                {
                    cancelCallBack();
                }
                else
                {
                    instance.gameObject.SetActive(false);
                }
                break;

            case "OkButton":
                if (okCallBack != null)
                {
                    okCallBack();
                }
                else
                {
                    instance.gameObject.SetActive(false);
                }
                break;
        }

    }
}
