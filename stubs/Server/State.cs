// Stand-in for the game's server: the state it keeps (users, gifts, tournaments, rewards, jackpots), saved as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SlotGameServer
{
	/// <summary>One player account, created by the gate on the first login of a device (guest) or a Facebook id.</summary>
	public class UserRecord
	{
		public string Id;
		public string LoginType;                 // "guest" or "facebook"
		public string DeviceId;                  // device of the last login
		public string FbId;
		public string FbAccessToken;
		public string LoginToken;                // renewed on every gate login
		public string PreviousLoginToken;
		public string FirstName = "Guest";
		public string LastName = "";
		public string Email = "";
		public string Country = "";
		public string ImageUrl;                  // null: the server's own blank picture
		public string PlayerSince;
		public bool DeviceChanged;
		public bool FirstFbSync;                 // a Facebook account's first login (the game then gives its Facebook gift)
		public DateTime LastLogin;

		// Economy as the game last sent it (updateProfile); a new account starts as the game starts a
		// new player (EconomyManager.SetDefaultData: lock mask 1 with Roman's bit, so 3).
		public int CurrentLevel = 1;
		public double TotalCoins = 20000;
		public double Stars;
		public string Celebrations;              // "n,n,...," as sent
		public string Reward;                    // "n,n,...," as sent
		public int MachineUnlocked = 3;
		public int BetIndex = 2;
		public double BetPerLine = 1;
		public string Version;
		public long TotalIapMade = -1;           // -1: never purchased
		public Dictionary<string, string> OtherFields = new Dictionary<string, string>();

		// Play as reported by spinStatus.
		public double TotalBets;
		public double TotalWon;
		public long Spins;

		// Tournament record.
		public int BestPosition;
		public int TournamentsPlayed;
		public long BiggestTournamentWin;

		public List<string> FbFriends = new List<string>();   // Facebook ids

		public string FullName
		{
			get { return (FirstName + " " + LastName).Trim(); }
		}
	}

	/// <summary>A gift sent from one player to another; Confirmed once the receiver has collected it.</summary>
	public class GiftRecord
	{
		public string Id;
		public string FromUserId;
		public string ToUserId;
		public string GiftType;                  // "coins" or "freespins"
		public bool Confirmed;
		public DateTime SentAt;
	}

	public class TournamentPlayer
	{
		public string UserId;
		public long Points;
		public DateTime LastPointsAt;
	}

	/// <summary>One tournament: a machine, a level band and one cycle of the tournament clock.</summary>
	public class TournamentRecord
	{
		public string Id;
		public int Machine;
		public int Band;                         // 0: levels 1..LevelBand, 1: the next LevelBand levels, ...
		public long Cycle;
		public DateTime Start;
		public DateTime End;
		public double Pot;
		public bool Finished;
		public List<TournamentPlayer> Players = new List<TournamentPlayer>();
	}

	/// <summary>A ranked player's tournament result, until the game marks it taken (PUT tournament_users/{id}).</summary>
	public class RewardRecord
	{
		public string Id;
		public string UserId;
		public string TournamentId;
		public int Machine;
		public string MachineName;
		public int Rank;
		public long Points;
		public long Prize;
		public bool Taken;
	}

	public class JackpotWin
	{
		public string Type;                      // "Min" or "Major"
		public long Amount;
		public string UserId;
		public string WinnerName;
		public string ImageUrl;
		public string WinnerToken;
		public DateTime At;
	}

	/// <summary>Everything the server keeps between runs.</summary>
	public class SavedState
	{
		public int NextUserId = 1;
		public int NextGiftId = 1;
		public int NextRewardId = 1;
		public List<UserRecord> Users = new List<UserRecord>();
		public List<GiftRecord> Gifts = new List<GiftRecord>();
		public List<TournamentRecord> Tournaments = new List<TournamentRecord>();
		public List<RewardRecord> Rewards = new List<RewardRecord>();
		public Dictionary<string, double> Jackpots = new Dictionary<string, double>();
		public List<JackpotWin> JackpotWins = new List<JackpotWin>();

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static SavedState Load(string file)
		{
			if (!File.Exists(file))
				return new SavedState();
			return JsonSerializer.Deserialize<SavedState>(File.ReadAllText(file), Options) ?? new SavedState();
		}

		/// <summary>Writes a temporary file first, so a stop during the write leaves the last good state.</summary>
		public void Save(string file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			string temp = file + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(this, Options));
			File.Move(temp, file, true);
		}
	}
}
