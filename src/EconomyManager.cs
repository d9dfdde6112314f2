/*
 * Keeps the player's economy state in one static SaveData and exposes each field through static
 * properties, so any script can read or write coins, level, XP, bets, unlocked machines and stats
 * without holding a reference. Awake creates a new EconomyData and then runs Initialize, which
 * loads the saved data and falls back to defaults when the load yields nothing meaningful. Setters
 * change memory only; nothing is persisted until SaveDataToFile runs, which writes locally by
 * login type and can push to the server. XP gains go through ChangeXp, which notifies listeners
 * through EventManager.
 */
using UnityEngine;
using Game.SlotGame.Server;

public class EconomyManager : MonoBehaviour
{
    public static readonly float[] xpNumberProbability = { 0.7f, 0.2f, 0.1f };

    public static EconomyData data { get; private set; }

    public const float xpProbability = 0.25f;

    public const float betToXpRatio = 0.2f;

    public float startingCoins;

    /// <summary>
    /// Shared backing store for every static property below; Initialize replaces it with a fresh
    /// instance before loading, so values set on the old instance are discarded.
    /// </summary>
    public static SaveData saveData;

    public static int currentLevel
    {
        get { return saveData.level; }
        set { saveData.level = value; }
    }

    public static float betPerLine
    {
        get { return saveData.betPerLine; }
        set { saveData.betPerLine = value; }
    }

    public static double totalCoins
    {
        get { return saveData.totalCoins; }
        set { saveData.totalCoins = value; }
    }

    public static double totalXp
    {
        get { return saveData.totalXp; }
        private set { saveData.totalXp = value; }
    }

    public static int betIndex
    {
        get { return saveData.betIndex; }
        set { saveData.betIndex = value; }
    }
    public static int lockMask { get { return saveData.lockMask; } private set { saveData.lockMask = value; } }

    public static int LoyaltyLevel { get { return saveData.loyality; } set { saveData.loyality = value; } }

    public static int[] celebrationCount { get { return saveData.celebrationCount; } set { saveData.celebrationCount = value; } }

    public static float[] celebrationReward { get { return saveData.celebrationReward; } set { saveData.celebrationReward = value; } }

    public static long totalSpins { get { return saveData.totalSpins; } set { saveData.totalSpins = value; } }

    public static double coinsWon { get { return saveData.coinsWon; } set { saveData.coinsWon = value; } }

    public static double coinsLost { get { return saveData.coinsLost; } set { saveData.coinsLost = value; } }

    public static float totalBets { get { return saveData.totalBets; } set { saveData.totalBets = value; } }

    public static long version { get { return saveData.version; } set { saveData.version = value; } }

    public const int hourlyBonusGap = 2;

    public const int hourlyBonusMultiplier = 2;

    public static int freeSpinsGifted;

    void Awake()
    {
        // The economy table must exist before anything calls ChangeXp, which reads
        // data.xpForNextLevel.
        SetEconomyData(null);
        Initialize();
    }

    public static void Initialize()
    {
        saveData = new SaveData();
        GetDataFromFile();
        // A load with both zero coins and zero XP counts as no save, so a player who truly has
        // neither is also reset to the default 20000 coins.
        if (saveData.totalCoins == 0 && saveData.totalXp == 0)
        {
            SetDefaultData();
        }
    }

    public static void SetDefaultData()
    {
        totalCoins = 20000;
        currentLevel = 1;
        betPerLine = 1;
        totalXp = 0;
        betIndex = 2;
        // The mask starts with bit 0 set; UnLockMachine below then ORs in Roman's bit, so if Roman
        // were 2 the mask would become 1 | 4 = 5.
        lockMask = 1;
        LoyaltyLevel = 1;
        // Arrays get one slot per WinCelebration name and are kept as they are if the load already
        // filled them.
        if (celebrationCount == null)
            celebrationCount = new int[System.Enum.GetNames(typeof(Model.Machine.WinCelebration)).Length];
        if (celebrationReward == null)
            celebrationReward = new float[System.Enum.GetNames(typeof(Model.Machine.WinCelebration)).Length];

        UnLockMachine(MachineType.Roman);
        SaveDataToFile();
    }

    public static bool IsMachineUnLocked(MachineType machine)
    {
        // Bit test on the stored mask: machine value 3 checks 1 << 3 = 8, so a mask of 9 reports
        // unlocked and a mask of 5 does not. With UnlockAllMachines set, the same test runs
        // against a fixed constant instead of the saved mask.
        if (!Constants.UnlockAllMachines) return ((lockMask & (1 << (int)machine)) > 0);
        return ((524287 & (1 << (int)machine)) > 0);

    }

    public static void UnLockMachine(MachineType machine)
    {
        // OR-ing is idempotent, so unlocking an already unlocked machine leaves the mask
        // unchanged; the change stays in memory until the next save.
        lockMask = (lockMask | (1 << (int)machine));
    }

    public static void ChangeXp(float iXp)
    {
        Debug.Log("iXp : " + iXp);
        Debug.Log("Total xp : " + totalXp);
        // Rounds up before adding, so a gain of 2.3 adds 3; the threshold sent next is indexed by
        // level minus one, so level 1 reads entry 0.
        totalXp += Mathf.Ceil(iXp);
        Debug.Log("Total xp after ceil : " + totalXp);
        EventManager.ChangeXp(totalXp, data.xpForNextLevel[currentLevel - 1]);
    }

    public static void SetEconomyData(EconomyData iData)
    {
        data = new EconomyData();
    }

    public static void SaveDataToFile(bool update = true)
    {
        // The local save depends on login type: GUEST writes the file, FB goes through SaveFBData,
        // and any other type saves nothing locally.
        if (PlayerLocalData.LoginTypeProp == LoginType.GUEST)
        {
            saveData.SaveDataToFile();
        }
        else if (PlayerLocalData.LoginTypeProp == LoginType.FB)
        {
            saveData.SaveFBData();
        }

        // The server sync runs only when update is true, the internet is reachable and the API
        // state is LOGGED_IN.
        if (update && API.IsInternetAvailable() && API.state == OnlineState.LOGGED_IN)
            HttpAPI.UpdateServerWithLocalData();
    }

    public static void GetDataFromFile()
    {
        saveData.GetDataFromFile();
        // Backfills counters that the load left null, so later indexing by celebration has arrays
        // to use.
        if (celebrationCount == null)
            celebrationCount = new int[System.Enum.GetNames(typeof(Model.Machine.WinCelebration)).Length];
        if (celebrationReward == null)
            celebrationReward = new float[System.Enum.GetNames(typeof(Model.Machine.WinCelebration)).Length];
    }
}
