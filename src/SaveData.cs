using System;
using System.IO;
using System.Text.Json;
using Game.SlotGame.Server;
using UnityEngine;

/// <summary>
/// The player's economy record: coins, XP, level, bets, unlocked machines, statistics and any
/// free spins or bonus game left to finish. A guest's record is kept in one file under
/// Application.persistentDataPath, a Facebook player's in a file of that Facebook id.
/// </summary>
[Serializable]
public class SaveData
{
	const string GuestFileName = "savedata.json";
	const string FBFilePrefix = "fbsavedata_";

	public int level;
	public double totalCoins;
	public double totalXp;
	public float betPerLine;
	public int betIndex;
	/// <summary>
	/// Bit n set means machine n is unlocked.
	/// </summary>
	public int lockMask;
	public int loyality = 1;
	/// <summary>
	/// One entry per WinCelebration value.
	/// </summary>
	public int[] celebrationCount;
	public float[] celebrationReward;
	public long version;
	public int TotalIAPmade;

	public long totalSpins;
	public double coinsWon;
	public double coinsLost;
	public float totalBets;
	/// <summary>
	/// Spins played on the current level.
	/// </summary>
	public int lvlSpins;

	public int currentFreeSpins;
	public int totalFreeSpins;
	public float freeSpinsWinnedCoins;
	public int freeSpinMultiplier = 1;
	public MachineType freeSpinMachine = MachineType.None;
	public int freeSpinMathModel;
	public int freeSpinsBetIndex;

	public bool bonusGameWinned;
	public MachineType bonusMachine = MachineType.None;

	public void SaveDataToFile()
	{
		WriteFile(GuestFileName);
	}

	public void GetDataFromFile()
	{
		ReadFile(GuestFileName, long.MinValue);
	}

	public void SaveFBData()
	{
		WriteFile(FBFileName());
	}

	/// <summary>
	/// A Facebook player takes the record saved on this device under their Facebook id, unless it
	/// is older (a lower version) than the one held; a guest's record is left as it is.
	/// </summary>
	public void GetFBData()
	{
		if (PlayerLocalData.LoginTypeProp == LoginType.FB)
		{
			ReadFile(FBFileName(), version);
		}
	}

	static string FBFileName()
	{
		return FBFilePrefix + PlayerLocalData.Fb_id + ".json";
	}

	static JsonSerializerOptions JsonOptions()
	{
		JsonSerializerOptions options = new JsonSerializerOptions();
		options.IncludeFields = true;
		return options;
	}

	void WriteFile(string fileName)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		File.WriteAllText(path, JsonSerializer.Serialize(this, JsonOptions()));
	}

	/// <summary>
	/// Copies the stored record into this one when the file exists and its version is at least
	/// minVersion.
	/// </summary>
	void ReadFile(string fileName, long minVersion)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (!File.Exists(path))
			return;

		SaveData stored = JsonSerializer.Deserialize<SaveData>(File.ReadAllText(path), JsonOptions());
		if (stored == null || stored.version < minVersion)
			return;

		level = stored.level;
		totalCoins = stored.totalCoins;
		totalXp = stored.totalXp;
		betPerLine = stored.betPerLine;
		betIndex = stored.betIndex;
		lockMask = stored.lockMask;
		loyality = stored.loyality;
		celebrationCount = stored.celebrationCount;
		celebrationReward = stored.celebrationReward;
		version = stored.version;
		TotalIAPmade = stored.TotalIAPmade;
		totalSpins = stored.totalSpins;
		coinsWon = stored.coinsWon;
		coinsLost = stored.coinsLost;
		totalBets = stored.totalBets;
		lvlSpins = stored.lvlSpins;
		currentFreeSpins = stored.currentFreeSpins;
		totalFreeSpins = stored.totalFreeSpins;
		freeSpinsWinnedCoins = stored.freeSpinsWinnedCoins;
		freeSpinMultiplier = stored.freeSpinMultiplier;
		freeSpinMachine = stored.freeSpinMachine;
		freeSpinMathModel = stored.freeSpinMathModel;
		freeSpinsBetIndex = stored.freeSpinsBetIndex;
		bonusGameWinned = stored.bonusGameWinned;
		bonusMachine = stored.bonusMachine;
	}
}
