/*
Class used as a constant. Add any constant that you need
*/
using UnityEngine;

public static class Constants
{

    public const string APP_PACKAGE = "com.example.slotsgame";
    public const string APP_VERSION = "1.0.6";
    public const string DEVICE_TYPE = "ANDROID";
    public const string IAP_LICENSE_KEY = "YOUR_IAP_LICENSE_KEY";
    public const int IAP_DISCONNECT_TIME = 600;
    public const int NORMAL_DISCONNECT_TIME = 300;
    public const int MAX_LEVEL_SAVED = 300;
    public const int ADS_LEVEL = 12;
    /// <summary>
    /// Each of the six names carries the same figure as givenDefaultValues at the same index.
    /// </summary>
    public enum IAPKeys
    {
        //Append Configure Product ID before enum value specified in the Defined Enum here!
        buy7500,
        buy20000,
        buy42000,
        buy88000,
        buy270000,
        buy550000
    }

    // Server Configuration
    // For Gate Server
    public static int[] actualDefaultValues = { 7500, 16000, 34000, 68000, 185000, 410000 };
    /// <summary>
    /// Same length and order as actualDefaultValues; at index 1, given is 20000 against actual
    /// 16000, and only given matches the buy20000 name.
    /// </summary>
    public static int[] givenDefaultValues = { 7500, 20000, 42000, 88000, 250000, 550000 };
    /// <summary>
    /// Starts as the test prefix, but the static constructor sets IsTestMode to false, and that
    /// setter empties it before any member can be read.
    /// </summary>
    static string mode = "TEST : ";
    static bool isTestMode = false;
    static bool isProduction = true;
    static bool testMathModel = false;
    static bool unlockAllMachines = false;
    static bool loadMachinesFromResources = false;

    static bool checkGiftedFreeSpins = false;
    public enum CustomEvents
    {
        IAPMade,
        LaterBtnPressed,
        NeverBtnPressed,
        RateBtnPressed,
        GiftReceived,
        GiftSent,
        MiniGameStart,
        FreeSpinStart,
        MachinePlayed,
        LevelClear
    }

    public static bool IS_DELEGATE = true;

    /// <summary>
    /// Assigning the properties rather than their fields runs the setters, so the mode prefix is
    /// cleared and every server setting is filled in before the class is first used.
    /// </summary>
    static Constants()
    {
        IsTestMode = false;
        IsProduction = true;
    }

    private static void SetProductionMode()
    {
        // Each value comes from its environment variable when set, else the default shown;
        // httpAPIUrl must be assigned before apiEndPoint, which joins scheme, host and the
        // /api/v1/ path.
        httpAPIUrl = Setting("SLOTS_API_HOST", "api.slots.example");
        gateServerPort = Setting("SLOTS_GATE_PORT", "3014");
        apiEndPoint = Setting("SLOTS_API_SCHEME", "https") + "://" + httpAPIUrl + "/api/v1/";
        apiAccessToken = "YOUR_API_ACCESS_TOKEN";
        // The maintenance address always uses plain http, whatever SLOTS_API_SCHEME holds.
        maintainenceServerURL = "http://" + Setting("SLOTS_MAINTENANCE_HOST", "maintenance.slots.example") + "/api/v1/games/slot.json";
        gateServerURL = Setting("SLOTS_GATE_HOST", "gate.slots.example");

    }

    /// <summary>
    /// A server name from the environment setting of that name, else the given one.
    /// </summary>
    static string Setting(string name, string fallback)
    {
        // The fallback is used only when GetEnvironmentVariable returns null, meaning the variable
        // is not set.
        return System.Environment.GetEnvironmentVariable(name) ?? fallback;
    }
    public static int MinJackpotsInADay = 8;
    public static int MajorJackpotsInADay = 2;
    public static int[] weekendDealConcession = new int[] { 0, 25, 25, 30, 30, 35 };
    public static int[] weekDaysDealConcession = new int[] { 0, 25, 25, 30, 30, 35 };
    public static bool isFreeSpin = false;
    public static bool IS_DEBUG_MODE = false;
    public static bool IS_EXISTING_USER = false;
    public static int PROFILE_UPDATE_FREQUENCY = 0;

    public static string GATE_SERVER_URL
    {
        get { return gateServerURL; }
    }
    public static int DealsGap = 1;

    /// <summary>
    /// Unlike the other server settings, this backing field is public, so code can read or
    /// overwrite it directly as well as through GATE_SERVER_URL.
    /// </summary>
    public static string gateServerURL;

    public static string GATE_SERVER_PORT
    {
        get { return gateServerPort; }
    }
    private static string gateServerPort;
    public static string HTTP_API_URL
    {
        get { return httpAPIUrl; }
    }
    private static string httpAPIUrl;
    /// <summary>
    /// Holds the test prefix while IsTestMode is true and an empty string otherwise.
    /// </summary>
    public static string MODE
    {
        get { return mode; }
    }
    public static string API_END_POINT
    {
        get { return apiEndPoint; }
    }
    private static string apiEndPoint;
    public static string API_ACCESS_TOKEN
    {
        get { return apiAccessToken; }
    }
    private static string apiAccessToken;
    public static string MAINTAINENCESERVER_URL
    {
        get { return maintainenceServerURL; }
    }
    private static string maintainenceServerURL;

    /// <summary>
    /// Of the feature flags only this one can be set; LoadMachinesFromResources, UnlockAllMachines
    /// and CheckGiftedFreeSpins have getters alone and stay false.
    /// </summary>
    public static bool TestMathModel
    {
        get
        {
            return testMathModel;
        }
        set
        {
            testMathModel = value;
        }
    }
    public static bool LoadMachinesFromResources
    {
        get
        {
            return loadMachinesFromResources;
        }
    }
    public static bool IsTestMode
    {
        get
        {
            return isTestMode;
        }
        set
        {
            isTestMode = value;
            if (value)
            {
                mode = "TEST : ";

            }
            else
            {
                mode = string.Empty;

            }
        }
    }
    public static bool UnlockAllMachines
    {
        get { return unlockAllMachines; }
    }
    public static bool IsProduction
    {
        get
        {
            return isProduction;
        }
        set
        {
            // SetProductionMode does not read the stored value, so assigning true or false reloads
            // the same server settings.
            isProduction = value;
            SetProductionMode();

        }
    }

    public static bool CheckGiftedFreeSpins
    {
        get
        {

            return checkGiftedFreeSpins;
        }
    }
   

}
