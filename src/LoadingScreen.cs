/*
 * Shows the per-machine loading screen with a random tip while a machine loads. Awake subscribes
 * to the show and hide events from EventManager and hides the object; OnDestroy unsubscribes.
 * ShowLoadingScreen turns on MachineLoading, sets the title sprite for the machine passed as an
 * int and calls GameController.OnSplashLoaded, while HideLoadingScreen hides the object and turns
 * MachineLoading off. LoadSplash builds a splash and tips label from resources.
 */
using UnityEngine;
using System.Collections;
using System;


public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Shared by both tip picks; Next(0, Tips.Length) returns an index from 0 up to Tips.Length -
    /// 1.
    /// </summary>
    System.Random rnd = new System.Random();

    string[] Tips = new string[]{"Las Vegas has an one slot machine for every eight residents.",
                                 "In 2001, an Ontario casino patron hit a $1 million jackpot!",
                                 "Slot machines weigh approximately 275 pounds",
                                 "Slots are typically played at around 600-800 spins per hour",
                                 "On average, online slots have an average payout of 98%",
                                 "Placing higher bets gives you a greater chance of \n winning the Mega Jackpot!",
                                 "First time login through Facebook gives free 30,000 coins.",
                                 "The percentage payout is not affected by the time of playing",
                                 "Social features only unlocked through Facebook login",
                                 "Compete against friends, boost your game progress",
                                 "The collectible prize system pays out more when you bet more!",
                                 "Increase your VIP level by purchasing coins!",
                                 "Remove the machine by long pressing it",
                                 "Every spin gives you a chance to win the jackpot!",
                                 "Completing collectibles challenge will give awesome rewards",
                                 "The more you win, the better you will do in our tournaments!",
                                 "Compete with players around the world in our tournament!",
                                 "Protect game account by linking it to facebook",
                                 "Play on multiple devices with facebook login"
    };

    private UILabel TipsOnSplash;

    private GameObject tips;

    private GameObject TransparentBg;

    private Transform CameraPosition;

    private GameObject loadingScreen;

    private MachineType machine;
    private GameObject splash;

    public UISprite machineSprite;

    public UILabel label;
    void Awake()
    {
        EventManager.HideLoadingScreenEvent += HideLoadingScreen;

        EventManager.ShowLoadingScreenEvent += ShowLoadingScreen;

        gameObject.SetActive(false);
    }

    void Start()
    {
        // LoadSplash parents its objects under these, so that coroutine must not run before Start.
        loadingScreen = transform.parent.gameObject;
        CameraPosition = transform.parent;
    }

    void ShowLoadingScreen(object args)
    {
        MachineLoading.Activate(true, true);
        // args must be a boxed int holding the machine's number; any other type makes the cast
        // throw.
        machine = (MachineType)((int)args);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        // Sprite names follow the machine number, so machine 3 uses "3_LOBBY_TITLE".
        machineSprite.spriteName = ((int)machine) + "_LOBBY_TITLE";
        machineSprite.MakePixelPerfect();
        machineSprite.gameObject.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
        int randomValue = rnd.Next(0, Tips.Length);
        label.text = Tips[randomValue];
        GameController.OnSplashLoaded();
    }

    void HideLoadingScreen()
    {
        gameObject.SetActive(false);
        MachineLoading.Activate(false, false);
    }

    /// <summary>
    /// Loads Machines/&lt;number&gt;/Screen asynchronously, so machine 3 reads Machines/3/Screen,
    /// and parents the copy under the first child of the first child of the parent object.
    /// </summary>
    public IEnumerator LoadSplash(MachineType machine)
    {
        ResourceRequest splashLoading = Resources.LoadAsync<GameObject>("Machines/" + ((int)machine) + "/Screen");
        yield return splashLoading;


        // Instantiate throws if the resource was not found, as asset is then null.
        splash = Instantiate(splashLoading.asset) as GameObject;

        splash.transform.parent = loadingScreen.transform.GetChild(0).GetChild(0);
        splash.transform.localScale = new Vector3(splash.transform.localScale.x, 8.154022f, 1);
        splash.transform.localPosition = new Vector3(0, 0.0f, 0.5f);
        splash.SetActive(true);

        yield return new WaitForSeconds(.1f);
        // OnSplashLoaded is called once the splash is in place and a tenth of a second has passed,
        // before the tips label loads.
        GameController.OnSplashLoaded();
        ResourceRequest textLoading = Resources.LoadAsync<GameObject>("TipsOnSplashLabel");
        yield return textLoading;

        tips = Instantiate(textLoading.asset) as GameObject;
        // The tips label goes under the parent directly, not under the splash.
        tips.transform.parent = CameraPosition;
        tips.transform.localPosition = new Vector3(0, -695.4f, 0);
        tips.transform.localScale = new Vector3(1, 1, 1);
        int randomValue = rnd.Next(0, Tips.Length);
        tips.GetComponent<UILabel>().text = Tips[randomValue];
    }
    void OnDestroy()
    {
        EventManager.HideLoadingScreenEvent -= HideLoadingScreen;

        EventManager.ShowLoadingScreenEvent -= ShowLoadingScreen;
    }
}
