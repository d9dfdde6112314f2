using System.Collections.Generic;

/// <summary>
/// The economy tables, indexed by level - 1 (levels run from 1 to Constants.MAX_LEVEL_SAVED):
/// the total XP that completes each level, the coins paid on completing it, the default and
/// highest total bet, and the machine unlocked on reaching a level. Bets grow with the level, and
/// XP (a fifth of each total bet) grows with them, so every level takes a similar number of spins
/// at its default bet.
/// </summary>
public class EconomyData
{
	/// <summary>
	/// Bet per line of each bet step; step 2 is a bet of 1 per line, the starting bet.
	/// </summary>
	static readonly float[] betPerLineSteps = { 0.2f, 0.4f, 1, 2, 4, 10, 20, 40, 100, 200, 400, 1000 };

	/// <summary>
	/// Paylines of each machine, by MachineType - 1; a machine's bet steps are its total bets.
	/// </summary>
	static readonly int[] machinePaylines = { 20, 25, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 };

	/// <summary>
	/// Highest total bet from a level on; the default bet is half of it.
	/// </summary>
	static readonly int[] maxBetFromLevel = { 1, 5, 10, 20, 30, 45, 60, 80, 100 };
	static readonly float[] maxBetOfLevel = { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000 };

	public double[] xpForNextLevel;
	public double[] LevelUpBonus;
	public float[] defaultBet;
	public float[] maxBet;

	/// <summary>
	/// Level reached -> machine unlocked on reaching it. Roman is open from the start.
	/// </summary>
	public Dictionary<int, MachineType> MachineUnlock = new Dictionary<int, MachineType>()
	{
		{ 2, MachineType.Pirate },
		{ 5, MachineType.Arabian },
		{ 8, MachineType.Racing },
		{ 11, MachineType.Egyptian },
		{ 14, MachineType.BurlesqueController },
		{ 17, MachineType.Underwater },
		{ 20, MachineType.Sports },
		{ 23, MachineType.Cities },
		{ 26, MachineType.Casino },
		{ 29, MachineType.Gladiator },
		{ 32, MachineType.KillerCats },
		{ 35, MachineType.SnowPrincess },
		{ 38, MachineType.JungleMadness },
		{ 41, MachineType.Mayan }
	};

	/// <summary>
	/// Machine -> level that unlocks it, for the lobby's lock labels.
	/// </summary>
	public Dictionary<MachineType, int> MachineUnlock_Prettified = new Dictionary<MachineType, int>();

	float[][] betMargins;

	public EconomyData()
	{
		int levels = Constants.MAX_LEVEL_SAVED;
		xpForNextLevel = new double[levels];
		LevelUpBonus = new double[levels];
		defaultBet = new float[levels];
		maxBet = new float[levels];

		double xp = 0;
		int tier = 0;
		for (int level = 1; level <= levels; level++)
		{
			while (tier + 1 < maxBetFromLevel.Length && level >= maxBetFromLevel[tier + 1])
			{
				tier++;
			}
			maxBet[level - 1] = maxBetOfLevel[tier];
			defaultBet[level - 1] = maxBetOfLevel[tier] / 2;

			// Ten spins at the default bet for level 1, five more for each further level.
			xp += (10 + 5 * (level - 1)) * defaultBet[level - 1] * EconomyManager.betToXpRatio;
			xpForNextLevel[level - 1] = xp;
			LevelUpBonus[level - 1] = 10 * defaultBet[level - 1];
		}
		// The last level is the top one; no XP completes it.
		xpForNextLevel[levels - 1] = double.MaxValue;

		MachineUnlock_Prettified.Add(MachineType.Roman, 1);
		foreach (KeyValuePair<int, MachineType> unlock in MachineUnlock)
		{
			MachineUnlock_Prettified.Add(unlock.Value, unlock.Key);
		}

		betMargins = new float[machinePaylines.Length][];
		for (int machine = 0; machine < machinePaylines.Length; machine++)
		{
			betMargins[machine] = new float[betPerLineSteps.Length];
			for (int step = 0; step < betPerLineSteps.Length; step++)
			{
				betMargins[machine][step] = betPerLineSteps[step] * machinePaylines[machine];
			}
		}
	}

	/// <summary>
	/// Total bet steps of each machine, by MachineType - 1, lowest first.
	/// </summary>
	public float[][] BetMargins()
	{
		return betMargins;
	}
}
