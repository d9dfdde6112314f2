using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Helpers;
using UnityEngine;

namespace Network.Data
{
	/// <summary>
	/// The math of one machine: grid size, paylines, paytable and, per math model, the symbol
	/// counts of the reel strips and the feature switches. Model 0 is the base game; the free-spin
	/// modes use models 1 and up.
	/// </summary>
	/// <remarks>
	/// Stored as a JSON object whose keys are the public field names below (case as written).
	/// Every two-dimensional table (PaylineGroup, SymbolPayoutGroup, GroupMemberCountPerReel and the
	/// symbol-count tables) is an array of rows, each row an array of numbers; the symbol-count
	/// tables have one row per symbol and one column per reel. "models" is the array of MathData
	/// objects read by this[modelNumber]; "matchingDirection" is a MatchDirection name or number.
	/// Keys left out keep the defaults written here. FromJson reads such a file; an offline
	/// machine's file is Resources/Machines/&lt;machine number&gt;/MathModel.asset.json.
	/// </remarks>
	public class MathModelServerData : ScriptableObject
	{
		public int rowCount;
		public int columnCount;
		/// <summary>
		/// Count of regular symbols; ids below it are regular, 0 is the wild.
		/// </summary>
		public int nSymbols;
		public int minBonusSymbolCount;
		public bool allPaylines;
		public bool isCascadingReel;
		public bool isIrregular;
		[JsonConverter(typeof(JsonStringEnumConverter))]
		public MatchDirection matchingDirection;

		/// <summary>
		/// One row per payline, one flat cell index (column * rowCount + row) per column.
		/// </summary>
		[JsonConverter(typeof(Int2DArrayJsonConverter))]
		public int[,] PaylineGroup = new int[0, 0];

		/// <summary>
		/// One row per regular symbol; column k pays a run of (columnCount - k) symbols, so the
		/// first column is the longest run.
		/// </summary>
		[JsonConverter(typeof(Int2DArrayJsonConverter))]
		public int[,] SymbolPayoutGroup = new int[0, 0];

		public string[] symbolnames = new string[0];

		/// <summary>
		/// Free spins won, read at columnCount - scatterCount: the first entry is for a scatter on
		/// every reel.
		/// </summary>
		public int[] freeSpinsCount = new int[0];

		public MathData[] models = new MathData[0];

		public MathData this[int modelNumber]
		{
			get { return models[modelNumber]; }
		}

		/// <summary>
		/// Reads a math model from the JSON form described above.
		/// </summary>
		public static MathModelServerData FromJson(string json)
		{
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.IncludeFields = true;
			options.ReadCommentHandling = JsonCommentHandling.Skip;
			options.AllowTrailingCommas = true;
			return JsonSerializer.Deserialize<MathModelServerData>(json, options);
		}

		/// <summary>
		/// One math model: how many of each symbol each reel strip holds, and the features the
		/// model plays with.
		/// </summary>
		[Serializable]
		public class MathData
		{
			/// <summary>
			/// Count of each regular symbol on each reel.
			/// </summary>
			public Array2DInt normalSymbol = new Array2DInt();

			/// <summary>
			/// Count of each special symbol on each reel; row k lands on the reels as 99 + k
			/// (scatter, bonus, second bonus).
			/// </summary>
			public Array2DInt specialSymbol = new Array2DInt();

			public Array2DInt splitDoubleSymbol = new Array2DInt();

			public Array2DInt splitTripleSymbol = new Array2DInt();

			/// <summary>
			/// Block length per reel of the wild (row 0) and of the grouped symbols (rows 1 up to
			/// nGroupSymbols).
			/// </summary>
			[JsonConverter(typeof(Int2DArrayJsonConverter))]
			public int[,] GroupMemberCountPerReel = new int[0, 0];

			public int nGroupSymbols;
			/// <summary>
			/// Per grouped symbol: true when every cell of a block shows the symbol, false when
			/// only the first does.
			/// </summary>
			public bool[] individualGroup = new bool[0];
			public bool isGroupWild;
			public bool isNudgeWild;
			public bool hasExpandingWild;
			public bool hasConditionalExpandingWild;
			public bool hasSplitMultiple;
			public bool hasSplitSymbol;
			public bool hasRandomWild;
			public bool hasSpecialSymbol;
			public bool hasExternalScatter;

			public float[] randomWildCountProbabilities = new float[0];
			public int[] randomWildCountAwarded = new int[0];
			public float[] randomWildColumnProbabilities = new float[0];

			public SpecialMathData specialMathData = new SpecialMathData();
		}

		/// <summary>
		/// Always-wild reels and the cash symbol: how many cash symbols land, and the cash each
		/// one pays as a multiple of the total bet.
		/// </summary>
		[Serializable]
		public class SpecialMathData
		{
			public bool[] fullWilds = new bool[0];
			public float[] specialSymbolProbabilities = new float[0];
			public int[] specialSymbolCount = new int[0];
			public float[] cashRewardedProbability = new float[0];
			public float[] cashRewarded = new float[0];
		}
	}
}
