// Stand-in for the game's server: tournaments per machine and level band on a fixed clock, and the Min/Major jackpots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;

namespace SlotGameServer
{
	public partial class SlotServer
	{
		// ---- tournament settings ----
		/// <summary>Every tournament cycle is a break (counting down to the start) followed by the tournament.</summary>
		public TimeSpan TournamentLength = TimeSpan.FromMinutes(30);
		public TimeSpan TournamentBreak = TimeSpan.FromMinutes(5);
		/// <summary>Players of levels 1..LevelBand play one tournament, the next LevelBand levels another, ...</summary>
		public int LevelBand = 10;
		/// <summary>Points (one per coin bet while the tournament runs) needed to be ranked.</summary>
		public long PointsRequired = 1000;
		public double TournamentSeedPot = 10000;
		/// <summary>Part of every bet made in a running tournament that goes into its pot.</summary>
		public double PotShareOfBets = 0.05;
		/// <summary>Share of the pot for rank 1, 2, 3, ...</summary>
		public double[] AwardShares = { 0.5, 0.3, 0.2 };

		// ---- jackpot settings ----
		public static readonly string[] JackpotTypes = { "Min", "Major" };
		public Dictionary<string, double> JackpotSeeds = new Dictionary<string, double> { { "Min", 50000 }, { "Major", 500000 } };
		/// <summary>Part of every bet added to each jackpot.</summary>
		public Dictionary<string, double> JackpotShareOfBets = new Dictionary<string, double> { { "Min", 0.01 }, { "Major", 0.005 } };
		/// <summary>A spin wins a jackpot with the chance bet / odds.</summary>
		public Dictionary<string, double> JackpotOdds = new Dictionary<string, double> { { "Min", 2000000 }, { "Major", 20000000 } };

		static readonly DateTime Epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		readonly Random random = new Random();
		bool jackpotChanged = true;

		/// <summary>The machine numbers of the game's MachineType.</summary>
		static readonly Dictionary<string, int> MachineTypes = new Dictionary<string, int>
		{
			{ "Roman", 1 }, { "Pirate", 2 }, { "Arabian", 3 }, { "Racing", 4 }, { "Egyptian", 5 },
			{ "BurlesqueController", 6 }, { "Underwater", 7 }, { "Sports", 8 }, { "Cities", 9 }, { "Casino", 10 },
			{ "Gladiator", 14 }, { "KillerCats", 15 }, { "SnowPrincess", 16 }, { "Gems", 16 },
			{ "JungleMadness", 17 }, { "Mayan", 18 },
		};

		static int MachineNumber(string text)
		{
			int n;
			return int.TryParse(text, out n) && MachineTypes.ContainsValue(n) ? n : 0;
		}

		public static string MachineName(int machine)
		{
			string name = MachineTypes.First(m => m.Value == machine).Key.Replace("Controller", "");
			return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
		}

		// ---- tournament clock ----

		TimeSpan Period { get { return TournamentBreak + TournamentLength; } }

		long CycleOf(DateTime t)
		{
			return (long)Math.Floor((t - Epoch).TotalSeconds / Period.TotalSeconds);
		}

		DateTime CycleStart(long cycle)
		{
			return Epoch + TimeSpan.FromTicks(Period.Ticks * cycle) + TournamentBreak;
		}

		DateTime CycleEnd(long cycle)
		{
			return Epoch + TimeSpan.FromTicks(Period.Ticks * (cycle + 1));
		}

		static long Seconds(TimeSpan span)
		{
			return span <= TimeSpan.Zero ? 0 : (long)Math.Ceiling(span.TotalSeconds);
		}

		int BandOf(UserRecord u)
		{
			return Math.Max(0, (u.CurrentLevel - 1) / LevelBand);
		}

		string LevelText(int band)
		{
			return (band * LevelBand + 1) + " - " + ((band + 1) * LevelBand);
		}

		static string TournamentId(int machine, int band, long cycle)
		{
			return machine + "-" + band + "-" + cycle;
		}

		TournamentRecord FindTournament(int machine, int band, long cycle)
		{
			string id = TournamentId(machine, band, cycle);
			return Data.Tournaments.FirstOrDefault(t => t.Id == id);
		}

		TournamentRecord OpenTournament(int machine, int band, long cycle)
		{
			TournamentRecord t = FindTournament(machine, band, cycle);
			if (t == null)
			{
				t = new TournamentRecord
				{
					Id = TournamentId(machine, band, cycle), Machine = machine, Band = band, Cycle = cycle,
					Start = CycleStart(cycle), End = CycleEnd(cycle), Pot = TournamentSeedPot,
				};
				Data.Tournaments.Add(t);
			}
			return t;
		}

		/// <summary>Ranked players: those with the required points, most points first, earlier first on a tie.</summary>
		List<TournamentPlayer> Ranking(TournamentRecord t)
		{
			if (t == null)
				return new List<TournamentPlayer>();
			return t.Players.Where(p => p.Points >= PointsRequired).OrderByDescending(p => p.Points).ThenBy(p => p.LastPointsAt).ToList();
		}

		List<long> Awards(double pot)
		{
			return AwardShares.Select(s => (long)Math.Floor(pot * s)).ToList();
		}

		JsonObject LeaderBoardItem(TournamentPlayer p, int rank)
		{
			UserRecord u = Data.Users.First(x => x.Id == p.UserId);
			return new JsonObject
			{
				["playerId"] = u.LoginToken, ["rank"] = rank, ["points"] = p.Points,
				["playerName"] = u.FullName, ["playerImage"] = ImageUrlOf(u),
			};
		}

		/// <summary>LeaderBoardData keys: the top three and the three ranks around the viewer (after the top three).</summary>
		void AddLeaderBoard(JsonObject o, int machine, TournamentRecord t, UserRecord viewer)
		{
			List<TournamentPlayer> ranked = Ranking(t);
			int own = ranked.FindIndex(p => p.UserId == viewer.Id);
			int from = Math.Max(3, own - 1);
			if (from + 3 > ranked.Count)
				from = Math.Max(3, ranked.Count - 3);
			var top = new JsonArray();
			var rest = new JsonArray();
			for (int i = 0; i < ranked.Count && i < 3; i++)
				top.Add(LeaderBoardItem(ranked[i], i + 1));
			for (int i = from; i < ranked.Count && i < from + 3; i++)
				rest.Add(LeaderBoardItem(ranked[i], i + 1));
			o["totalPlayers"] = ranked.Count;
			o["pot"] = (long)(t == null ? TournamentSeedPot : t.Pot);
			o["machineNumber"] = machine;
			o["topThreeList"] = top;
			o["remainingList"] = rest;
			o["awards"] = new JsonArray(Awards(t == null ? TournamentSeedPot : t.Pot).Select(a => (JsonNode)a).ToArray());
		}

		/// <summary>
		/// joinMachine / levelUpdated: the tournament of this machine for the user's level band, with the
		/// JoinData, LeaderBoardData and the lobby's CacheData keys. The connection counts as playing
		/// this machine until standUp. Before the start endsIn is the tournament's length, which the game
		/// counts down from gameStarted.
		/// </summary>
		JsonObject JoinMachine(PomeloConnection c, UserRecord u, int machine)
		{
			DateTime now = Now;
			long cycle = CycleOf(now);
			bool started = now >= CycleStart(cycle);
			int band = BandOf(u);
			var reply = new JsonObject
			{
				["code"] = 200, ["success"] = machine > 0, ["tournamentStart"] = machine > 0 && started,
				["machineId"] = machine, ["tournamentId"] = machine > 0 ? TournamentId(machine, band, cycle) : "",
				["machineName"] = machine > 0 ? MachineName(machine) : "",
				["startsIn"] = machine > 0 ? Seconds(CycleStart(cycle) - now) : 0,
				["endsIn"] = machine > 0 ? Seconds(started ? CycleEnd(cycle) - now : TournamentLength) : 0,
				["level"] = LevelText(band), ["playerPoints"] = 0, ["pointsRequired"] = PointsRequired,
			};
			if (machine == 0)
			{
				reply["message"] = "No tournament on this machine";
				AddLeaderBoard(reply, 0, null, u);
				return reply;
			}
			c.Machine = machine;
			if (started)
				c.StartedCycle = cycle;
			TournamentRecord t = FindTournament(machine, band, cycle);
			TournamentPlayer p = t == null ? null : t.Players.FirstOrDefault(x => x.UserId == u.Id);
			reply["playerPoints"] = p == null ? 0 : p.Points;
			AddLeaderBoard(reply, machine, t, u);
			return reply;
		}

		/// <summary>spinStatus: records the bet and the win, grows the jackpots (and may pay one) and adds
		/// tournament points for the machine the connection plays.</summary>
		JsonObject SpinStatus(PomeloConnection c, UserRecord u, JsonObject body)
		{
			double bet = Num(Str(body, "bet")), coins = Num(Str(body, "coins"));
			u.TotalBets += bet;
			u.TotalWon += coins;
			if (bet > 0)
				u.Spins++;
			var reply = new JsonObject { ["code"] = 200, ["success"] = true, ["machineNumber"] = c.Machine };

			if (bet > 0)
			{
				foreach (string type in JackpotTypes)
					Data.Jackpots[type] += bet * JackpotShareOfBets[type];
				jackpotChanged = true;
				foreach (string type in JackpotTypes)
					if (random.NextDouble() < bet / JackpotOdds[type])
						PayJackpot(type, u);
			}

			DateTime now = Now;
			long cycle = CycleOf(now);
			TournamentRecord t = null;
			TournamentPlayer p = null;
			if (c.Machine > 0)
			{
				int band = BandOf(u);
				if (bet > 0 && now >= CycleStart(cycle))
				{
					t = OpenTournament(c.Machine, band, cycle);
					p = t.Players.FirstOrDefault(x => x.UserId == u.Id);
					if (p == null)
						t.Players.Add(p = new TournamentPlayer { UserId = u.Id });
					p.Points += (long)Math.Round(bet);
					p.LastPointsAt = now;
					t.Pot += bet * PotShareOfBets;
				}
				else
				{
					t = FindTournament(c.Machine, band, cycle);
					p = t == null ? null : t.Players.FirstOrDefault(x => x.UserId == u.Id);
				}
			}
			reply["playerPoints"] = p == null ? 0 : p.Points;
			reply["pointsRequired"] = PointsRequired;
			foreach (string type in JackpotTypes)
				reply[type] = (long)Data.Jackpots[type];
			Save();

			if (t != null && p != null && bet > 0)
			{
				c.Push(Routes.ON_BROADCAST_RE, new JsonObject
				{
					["machineNumber"] = t.Machine, ["tournamentId"] = t.Id, ["playerPoints"] = p.Points,
					["pointsRequired"] = PointsRequired, ["startsIn"] = 0, ["endsIn"] = Seconds(t.End - now),
				});
				foreach (var other in LiveConnections())
				{
					UserRecord viewer = other.UserId == null ? null : Data.Users.FirstOrDefault(x => x.Id == other.UserId);
					if (viewer != null && other.Machine == t.Machine && BandOf(viewer) == t.Band)
					{
						var board = new JsonObject();
						AddLeaderBoard(board, t.Machine, t, viewer);
						other.Push(Routes.ON_LB_UPDATE, board);
					}
				}
			}
			return reply;
		}

		/// <summary>Once a second: ends the tournaments whose time is over and tells the players at a
		/// machine when its tournament starts.</summary>
		void TournamentTick()
		{
			DateTime now = Now;
			foreach (TournamentRecord t in Data.Tournaments.Where(x => !x.Finished && x.End <= now).ToList())
				FinishTournament(t);

			long cycle = CycleOf(now);
			bool started = now >= CycleStart(cycle);
			foreach (var c in LiveConnections())
			{
				UserRecord u = c.UserId == null ? null : Data.Users.FirstOrDefault(x => x.Id == c.UserId);
				if (u == null || c.Machine == 0)
					continue;
				if (c.StartedCycle >= 0 && c.StartedCycle < cycle)
				{
					// Its tournament ended with nobody playing: results are empty.
					string id = TournamentId(c.Machine, BandOf(u), c.StartedCycle);
					PushResult(c, c.Machine, id, c.StartedCycle, Result(c.Machine, id, 0, 0, 0, null));
					c.StartedCycle = -1;
				}
				if (started && c.StartedCycle != cycle)
				{
					c.StartedCycle = cycle;
					c.Push(Routes.ON_GAME_STARTED, new JsonObject
					{
						["machineNumber"] = c.Machine, ["tournamentId"] = TournamentId(c.Machine, BandOf(u), cycle),
						["machineName"] = MachineName(c.Machine), ["level"] = LevelText(BandOf(u)),
						["startsIn"] = 0, ["endsIn"] = Seconds(CycleEnd(cycle) - now), ["pointsRequired"] = PointsRequired,
					});
				}
			}
		}

		/// <summary>Ranks the players, keeps a reward for each ranked one, updates their tournament record and
		/// sends every player (and everyone at the machine) their result.</summary>
		void FinishTournament(TournamentRecord t)
		{
			t.Finished = true;
			List<TournamentPlayer> ranked = Ranking(t);
			List<long> awards = Awards(t.Pot);
			var results = new Dictionary<string, JsonObject>();
			foreach (TournamentPlayer p in t.Players)
			{
				UserRecord u = Data.Users.First(x => x.Id == p.UserId);
				int rank = ranked.IndexOf(p) + 1;
				long prize = rank > 0 && rank <= awards.Count ? awards[rank - 1] : 0;
				string rewardId = null;
				u.TournamentsPlayed++;
				if (rank > 0)
				{
					var reward = new RewardRecord
					{
						Id = (Data.NextRewardId++).ToString(), UserId = u.Id, TournamentId = t.Id, Machine = t.Machine,
						MachineName = MachineName(t.Machine), Rank = rank, Points = p.Points, Prize = prize,
					};
					Data.Rewards.Add(reward);
					rewardId = reward.Id;
					if (u.BestPosition == 0 || rank < u.BestPosition)
						u.BestPosition = rank;
					u.BiggestTournamentWin = Math.Max(u.BiggestTournamentWin, prize);
				}
				results[u.Id] = Result(t.Machine, t.Id, rank, p.Points, prize, rewardId);
			}
			Data.Tournaments.Remove(t);
			Save();

			foreach (var c in LiveConnections())
			{
				UserRecord u = c.UserId == null ? null : Data.Users.FirstOrDefault(x => x.Id == c.UserId);
				if (u == null)
					continue;
				bool atMachine = c.Machine == t.Machine && BandOf(u) == t.Band;
				if (atMachine && c.StartedCycle == t.Cycle)
					c.StartedCycle = -1;
				JsonObject result;
				if (results.TryGetValue(u.Id, out result) || atMachine)
					PushResult(c, t.Machine, t.Id, t.Cycle, result ?? Result(t.Machine, t.Id, 0, 0, 0, null));
			}
		}

		/// <summary>The end of a tournament for one player: seconds to the next start, then the result.</summary>
		void PushResult(PomeloConnection c, int machine, string tournamentId, long cycle, JsonObject result)
		{
			c.Push(Routes.ON_CALCULATION_TIME, new JsonObject
			{
				["machineNumber"] = machine, ["tournamentId"] = tournamentId, ["startsIn"] = Seconds(CycleStart(cycle + 1) - Now),
			});
			c.Push(Routes.ON_GAME_OVER, result);
		}

		/// <summary>TournamentResultData keys; id is the reward's id (to PUT) or the tournament's for an unranked result.</summary>
		JsonObject Result(int machine, string tournamentId, int rank, long points, long prize, string rewardId)
		{
			return new JsonObject
			{
				["id"] = rewardId ?? tournamentId, ["prize"] = prize, ["machine_id"] = machine, ["rank"] = rank,
				["point"] = points, ["machine_name"] = MachineName(machine), ["tournamentId"] = tournamentId,
			};
		}

		JsonObject RewardJson(RewardRecord r)
		{
			return new JsonObject
			{
				["id"] = r.Id, ["prize"] = r.Prize, ["machine_id"] = r.Machine, ["rank"] = r.Rank,
				["point"] = r.Points, ["machine_name"] = r.MachineName, ["tournamentId"] = r.TournamentId,
			};
		}

		// ---- jackpots ----

		double JackpotSeed(string type)
		{
			return JackpotSeeds[type];
		}

		/// <summary>The current amounts, {"Min": n, "Major": n}.</summary>
		JsonObject JackpotAmounts()
		{
			var o = new JsonObject();
			foreach (string type in JackpotTypes)
				o[type] = (long)Data.Jackpots[type];
			return o;
		}

		JsonObject JackpotWinJson(JackpotWin w)
		{
			return new JsonObject
			{
				["winner_name"] = w.WinnerName, ["amount"] = w.Amount, ["jackpot_type"] = w.Type,
				["image_url"] = w.ImageUrl, ["winner_token"] = w.WinnerToken, ["won_at"] = w.At.ToString("o"),
			};
		}

		/// <summary>Pays the whole jackpot to the user (the game credits it when the winner popup is
		/// collected), restarts it from its seed and tells every player.</summary>
		JackpotWin PayJackpot(string type, UserRecord u)
		{
			var win = new JackpotWin
			{
				Type = type, Amount = (long)Data.Jackpots[type], UserId = u.Id, WinnerName = u.FullName,
				ImageUrl = ImageUrlOf(u), WinnerToken = u.LoginToken, At = Now,
			};
			Data.JackpotWins.Add(win);
			Data.Jackpots[type] = JackpotSeed(type);
			jackpotChanged = true;
			PushAll(Routes.ON_JACKPOT_WINNER, JackpotWinJson(win));
			return win;
		}

		/// <summary>Makes the user win the jackpot now (tests).</summary>
		public JackpotWin WinJackpot(string type, string userId)
		{
			lock (Sync)
			{
				JackpotWin win = PayJackpot(type, Data.Users.First(x => x.Id == userId));
				Save();
				return win;
			}
		}

		public long JackpotAmount(string type)
		{
			lock (Sync)
				return (long)Data.Jackpots[type];
		}

		void JackpotTick()
		{
			if (!jackpotChanged)
				return;
			jackpotChanged = false;
			PushAll(Routes.ON_JACKPOT, JackpotAmounts());
		}
	}
}
