/*
 * Shows the level-up reward dialog through a static GameObject reference set in Start, which also
 * hides the dialog. Activate plays sounds, stores the callback and level, opens the dialog with
 * forward tweens and shows the bonus for that level. Deactive reverses the tweens, animates the
 * coin total, returns control to GameController and starts DelayDeactive, which after three
 * seconds hides the dialog and runs the stored callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class LevelUpDialogbox : MonoBehaviour
{
    public GameObject CollectCoinPFX;

    static GameObject LevelUpDialogbox_go;

    public UILabel NextLevelText;

    public UILabel RewardAmountLabel;

    private Action callBack;

    private int LevelCount;

    bool isClicked;

    public GameObject Transparent;

    public GameObject LevelUnlockContents;

    void Start()
    {
        LevelUpDialogbox_go = this.gameObject;

        LevelUpDialogbox_go.SetActive(false);
    }

    /// <summary>
    /// LevelUpBonus is indexed by level minus two, so reaching level 2 shows entry 0.
    /// </summary>
    public static void Activate(int currentlevel, Action a = null)
    {
        Audiomanager.Audio.PlaySfx(SFX.LevelUp);
        Audiomanager.Audio.PlaySfx(SFX.FreeSpinBonusWin2);
        LevelUpDialogbox tempLevelUp = LevelUpDialogbox_go.GetComponent<LevelUpDialogbox>();
        tempLevelUp.callBack = a;
        tempLevelUp.LevelCount = currentlevel;
        LevelUpDialogbox_go.SetActive(true);
        tempLevelUp.ShowCurrent_NextLevel(currentlevel);
        tempLevelUp.RewardAmountLabel.text = EconomyManager.data.LevelUpBonus[currentlevel - 2].ToString();
        tempLevelUp.isClicked = false;
    }

    //Giving delay for screen to go sleep after five seconds
    IEnumerator GoOnSleep()
    {
        yield return new WaitForSeconds(5);

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void ShowCurrent_NextLevel(int currentlevel)
    {
        TweenScale ts;


        TweenAlpha ta = Transparent.GetComponent<TweenAlpha>();
        ta.PlayForward();
        // Deactive leaves both tween delays at 1.5 seconds; they are set back to zero for opening.
        ta.delay = 0;
        ts = LevelUnlockContents.GetComponent<TweenScale>();
        ts.delay = 0f;
        ts.PlayForward();





        NextLevelText.text = (currentlevel).ToString();

    }

    public void Deactive()
    {
        // Lets only the first click through until DelayDeactive clears the flag.
        if (!isClicked)
        {
            isClicked = true;
            TweenScale ts;
            TweenAlpha ta = Transparent.GetComponent<TweenAlpha>();
            ta.PlayReverse();
            ta.delay = 1.5f;
            ts = LevelUnlockContents.GetComponent<TweenScale>();
            ts.delay = 1.5f;
            ts.PlayReverse();


            // Animates the label to the current total; the coin count itself is not changed here.
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.7f, 50);
            GameController.ControllerInstance.ReturnFromLevelUp();
            CollectCoinPFX.SetActive(true);
            Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);

            StartCoroutine(DelayDeactive());
        }
    }

    IEnumerator DelayDeactive()
    {
        yield return new WaitForSeconds(3);
        CollectCoinPFX.SetActive(false);
        this.gameObject.SetActive(false);




        if (!isClicked)
        {
            EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 1.7f, 50);
        }

        isClicked = false;

        // The callback is cleared after running so it fires once per Activate.
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

    }


    void OnDestroy()
    {
        LevelUpDialogbox_go = null;
    }
}
