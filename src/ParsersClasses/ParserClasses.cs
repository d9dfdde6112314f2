/*
 * Parses and writes the local per-machine version record, and parses the server's list of bundles.
 * SlotVersionFileParser turns a JSON array of machine entries into SlotVersion objects, each
 * holding the known math, graphic and mini-game version names plus the current name of each. It
 * offers lookup and add operations and serializes the list back to versioncontrolpath + machine
 * number + ".json". ServerJsonFile reads the server's array of bundles, picks one entry per
 * bundle_type, and fills a ServerModelVersion for each of the math, graphic and mini-game bundles;
 * version 0 marks a type the server did not list.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

using GameVersioning;
using SlotNetwork;
using System.Linq;

namespace ParsersClasses
{
	public class ParseLib
	{
		public  ParseLib()
		{

		}

		public static string getNullOrEmptyString(string _value)
		{
			// Null or empty input becomes "", so callers can concatenate without null checks.
			return string.IsNullOrEmpty(_value) ? string.Empty : _value;
		}
		
		public static string  getNullOrEmptyInt(string _value)
		{
			// Null or empty input becomes "0", so the result can go straight to int.Parse; for
			// example, null gives "0".
			return string.IsNullOrEmpty(_value) ? "0" : _value;
		}
	}

	/// <summary>
	/// Slot version.
	/// </summary>
	[Serializable]
	public class SlotVersion
	{
		/// <summary>
		/// Identifies the machine the entry belongs to; lookups match on this field.
		/// </summary>
		public int machine_number;
		/// <summary>
		/// Known version names per bundle kind; the three current fields below name the one in use
		/// for each list.
		/// </summary>
		public List<string> mathversions;
		public List<string> assetversions;
		public List<string> minigameversions;
		public string currentmathmodelversion;
		public string CurrentMiniMathModel;
		public string currentassetversion;

		public SlotVersion(int _machine_number, List<string> _game_math_versions, List<string> _asset_versions, List<string> _minigame_math_versions, 
		                   string _current_math_model_version, string _current_mini_model_version, string _current_asset_version)
		{
			machine_number = _machine_number;
			mathversions = _game_math_versions;
			assetversions = _asset_versions;
			minigameversions = _minigame_math_versions;
			currentmathmodelversion = _current_math_model_version;
			currentassetversion = _current_asset_version;
			CurrentMiniMathModel = _current_mini_model_version;
		}

		/// <summary>
		/// Leaves all lists and current names null. The Add methods create lists on demand, and
		/// WriteJsonString skips null lists.
		/// </summary>
		public SlotVersion(int _machine_number)
		{
			machine_number = _machine_number;
		}
	}

	/// <summary>
	/// Slot version file parser.
	/// </summary>
	[Serializable]
	public class SlotVersionFileParser
	{
	
		///<summary>
		///List of SlotMachines version ...
		/// </summary>
		public List<SlotVersion> slotversions;

		string _json;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParsersClasses.SlotVersionFileParser"/> class.
		/// </summary>
		/// <param name="jsonstring">Json string.</param>
		public SlotVersionFileParser(string jsonstring)
		{
			_json = jsonstring;
			// The list exists before ParseFile appends entries to it.
			slotversions = new List<SlotVersion>();
			ParseFile(jsonstring);
		}

		/// <summary>
		/// Parses the file.
		/// </summary>
		/// <param name="jsonstring">Json string.</param>
		private void ParseFile(string jsonstring)
		{
			// Expects a top-level array of machine objects, each with Machine, MathVersions,
			// AssetVersions and MiniGameVersions.
			JSONObject js = new JSONObject(jsonstring);

			// i holds the entry count and j walks the entries.
			for (int i = js.Count, j = 0; j < i; j++)
			{
				// The numeric Machine node is read through its text form and then parsed.
				int machinenum = int.Parse(js[j].GetField("Machine").ToString());

				JSONObject mathversions = js[j].GetField("MathVersions");

				List<string> stringmathversions = new List<string>();

				for (int k = 0; k < mathversions.Count; k++)
				{
					stringmathversions.Add(mathversions[k].str);
				}

				JSONObject assetsversions = js[j].GetField("AssetVersions");

				List<string> stringassetversions = new List<string>();

				for (int l = 0; l < assetsversions.Count; l++)
				{
					stringassetversions.Add(assetsversions[l].str);
				}

				JSONObject minigameversions = js[j].GetField("MiniGameVersions");

				List<string> stringminigameversion = new List<string>();

				for (int m = 0; m < minigameversions.Count; m++)
				{
					stringminigameversion.Add(minigameversions[m].str);
				}
				string currentmathmodelversion = string.Empty;

				// A current name is read only when its list is non-empty; otherwise it is stored
				// as an empty string, as in the two blocks below.
				if ((stringmathversions.Count > 0))
				{
					currentmathmodelversion = js[j].GetField("MathCurrentVersion").str;
				}
				else
				{
					currentmathmodelversion = string.Empty;
				}


				string CurrentMiniMathModel = string.Empty;
				if ((stringminigameversion.Count > 0))
				{
					CurrentMiniMathModel =js[j].GetField("MiniMathCurrentVersion").str;

				}
				else
				{
					CurrentMiniMathModel = string.Empty;
				}

				string currentassetversion = string.Empty;

				if ((stringassetversions.Count > 0))
				{
					currentassetversion =js[j].GetField("AssetCurrentVersion").str;
				}
				else
				{
					currentassetversion = string.Empty;
				}
			
				SlotVersion _slotversion = new SlotVersion(machinenum, stringmathversions, stringassetversions, 
				                                           stringminigameversion,
				                                          currentmathmodelversion, CurrentMiniMathModel,
				                                          currentassetversion);
				slotversions.Add(_slotversion);
			}
		}

		///Retrieve a particular machine number

		public SlotVersion getSlotbyMachineNumber(int _machine_number)
		{
			// Linear search; with duplicate machine numbers the first entry wins. It returns null
			// when nothing matches.
			for (int i = 0; i < slotversions.Count; i++)
			{
				if (_machine_number == slotversions[i].machine_number)
				{		
					return slotversions[i];
				}
			}
			return null;
		}

		public void AddMachine(int _machine_number)
		{
			SlotVersion slotversion = getSlotbyMachineNumber(_machine_number);

			// Adds an entry only if none exists, so repeated calls create no duplicates.
			if (slotversion == null)
			{
				slotversions.Add(new SlotVersion(_machine_number));
			}
		}


		public void AddMathVersion(int _machinenumber,string insert_mathversion)
		{
			UnityEngine.Debug.Log("Operation in Add Math Version ");

			SlotVersion slotvesion = getSlotbyMachineNumber(_machinenumber);

			// Throws when the machine has no entry, as do the other Add and getCurrent methods.
			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}
			UnityEngine.Debug.Log("Slot Machine Number "+slotvesion.machine_number);
			if (slotvesion.mathversions == null)
			{			
				slotvesion.mathversions = new List<string>();
			}
			// A name already in the list is ignored.
			if (!SlotUtils.isMatch(slotvesion.mathversions, insert_mathversion))
			{
				slotvesion.mathversions.Add(insert_mathversion);

				// With the list now non-empty, getCurrentGameMathModel returns the existing
				// current name, so adding a version does not make it current. The two Add methods
				// below behave the same way.
				slotvesion.currentmathmodelversion = getCurrentGameMathModel(_machinenumber);
			}
		}

		public void AddAssetVersions(int _machinenumber, string insert_assetversion)
		{
			SlotVersion slotvesion = getSlotbyMachineNumber(_machinenumber);
			
			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}
			if (slotvesion.assetversions == null)
			{			
				slotvesion.assetversions = new List<string>();
			}
			if (!SlotUtils.isMatch(slotvesion.assetversions, insert_assetversion))
			{
				slotvesion.assetversions.Add(insert_assetversion);
				slotvesion.currentassetversion =  getCurrentAssetVersion(_machinenumber);
			}
		}

		public void AddMiniGameAssetVersions(int _machine_number,string insert_minigameversion)
		{
			SlotVersion slotvesion = getSlotbyMachineNumber(_machine_number);
			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}
			if (slotvesion.minigameversions == null)
			{			
				slotvesion.minigameversions = new List<string>();
			}
			if (!SlotUtils.isMatch(slotvesion.minigameversions, insert_minigameversion))
			{
				slotvesion.minigameversions.Add(insert_minigameversion);
				slotvesion.CurrentMiniMathModel = getCurrentMiniMathModelVersion(_machine_number);
			}
		} 

		public string getCurrentGameMathModel(int machinenumber)
		{
			// Returns the stored current name only when the math list exists and is non-empty, and
			// an empty string otherwise. The stored name can be null for entries made by
			// AddMachine.
			SlotVersion slotvesion = getSlotbyMachineNumber(machinenumber);
			//Get the current model version from the set of Model availaility
			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}

			if (slotvesion.mathversions != null)
			{
				if ((slotvesion.mathversions.Count > 0))
				{
					return slotvesion.currentmathmodelversion;
				}
			}

			return string.Empty;
		}

		public string getCurrentAssetVersion(int machinenumber)
		{
			// Same rule as getCurrentGameMathModel, applied to the graphic list.
			SlotVersion slotvesion = getSlotbyMachineNumber(machinenumber);
			//Get the current model version from the set of Model availaility

			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}
		
			if (slotvesion.assetversions != null)
			{
				if ((slotvesion.assetversions.Count > 0))
				{
					return slotvesion.currentassetversion;
				}
			}
			 
			return string.Empty;
		}

		public string getCurrentMiniMathModelVersion(int machinenumber)
		{
			// Same rule, applied to the mini-game list.
			SlotVersion slotvesion = getSlotbyMachineNumber(machinenumber);
			
			if (slotvesion == null)
			{
				throw new Exception("No machine number found ");
			}
			
			if (slotvesion.minigameversions != null)
			{
				if ((slotvesion.minigameversions.Count > 0))
				{
					return slotvesion.CurrentMiniMathModel;
				}
			}
			
			return string.Empty;
		}

		/// <summary>
		/// Writes the json string.
		/// </summary>
		/// <param name="_slotversions">Slotversions.</param>
		/// <param name="machinenumber">Machinenumber.</param>
		public void WriteJsonString(List<SlotVersion> _slotversions, int machinenumber)
		{
			// Serializes the list passed in, not necessarily slotversions, into the one file named
			// by machinenumber, so every entry in that list goes into that machine's record.
			JSONObject js = new JSONObject(JSONObject.Type.ARRAY);

			for (int i = 0; i < _slotversions.Count; i++)
			{
				JSONObject jobj = new JSONObject();

				jobj.AddField("Machine", _slotversions[i].machine_number);

				//MathVersions

				JSONObject mathVersions = new JSONObject(JSONObject.Type.ARRAY);

				jobj.AddField("MathVersions", mathVersions);

				if (_slotversions[i].mathversions != null)
				{
					for (int j = 0; j < _slotversions[i].mathversions.Count; j++)
					{
						mathVersions.Add(_slotversions[i].mathversions[j]);
					}
				}


				JSONObject assetversions = new JSONObject(JSONObject.Type.ARRAY);

				jobj.AddField("AssetVersions", assetversions);

				if (_slotversions[i].assetversions != null)
				{
					for (int l = 0; l < _slotversions[i].assetversions.Count; l++)
					{
						assetversions.Add(_slotversions[i].assetversions[l]);
					}
				}

				JSONObject minigameversions = new JSONObject(JSONObject.Type.ARRAY);
				
				jobj.AddField("MiniGameVersions", minigameversions);
				
				if (_slotversions[i].minigameversions != null)
				{
					for (int m = 0; m < _slotversions[i].minigameversions.Count; m++)
					{
						minigameversions.Add(_slotversions[i].minigameversions[m]);
					}
				}
				// Current names are written whatever their value, so ParseFile can read them back
				// when the matching list is non-empty.
				jobj.AddField("MathCurrentVersion",_slotversions[i].currentmathmodelversion);
				jobj.AddField("MiniMathCurrentVersion",_slotversions[i].CurrentMiniMathModel);
				jobj.AddField("AssetCurrentVersion",_slotversions[i].currentassetversion);

				js.Add(jobj);
			}
			UnityEngine.Debug.Log(js.Print(false));

			// Encodes the JSON text as UTF-8 bytes and overwrites the machine's record file.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(js.Print(false));

			FileOperation.WriteByteToFile(bytes, FilePath.versioncontrolpath + machinenumber +".json");
		
		}	
	}



	[Serializable]
	public class ServerJsonFile
	{
		//Url to get the Model File Version 
		public string url = string.Empty;

		/// <summary>
		/// The three entries stay null until ServerJSONParse runs.
		/// </summary>
		public ServerModelVersion mathversion;

		public ServerModelVersion assetversion;

		public ServerModelVersion miniversion;

		/// <summary>
		/// Only sets the request URL; the bundle entries are filled later by ServerJSONParse.
		/// </summary>
		public ServerJsonFile(int machinenumber )
		{
			url =(getURL(machinenumber));

			Debug.Log("URL " + Constants.API_END_POINT + "/machines/" + machinenumber + "/assets");
		}

		/// <summary>
		/// Parses straight away; url keeps its empty default.
		/// </summary>
		public ServerJsonFile(string _jsonstring)
		{			
			ServerJSONParse(_jsonstring);
		}

		/// <summary>
		/// Expects an array of bundle objects, each with bundle_type. When a type appears more than
		/// once, the last entry wins, and unknown types are ignored.
		/// </summary>
		public void ServerJSONParse(string jsonstring)
		{
			JSONObject js = new JSONObject(jsonstring);

			mathversion = new ServerModelVersion();

			JSONObject jsmath = null;
			JSONObject jsasset = null;
			JSONObject jsminigame = null;

			for (int i = 0; i < js.Count; i++)
			{
				if (js[i].GetField("bundle_type").str == "MATH_MODEL_ASSET")
				{
					jsmath = js[i];
				}
				if (js[i].GetField("bundle_type").str == "GRAPHIC_ASSET")
				{
					jsasset = js[i];
				}
				if (js[i].GetField("bundle_type").str == "MINI_GAME_ASSET")
				{
					jsminigame = js[i];
				}
			}
				// Each call replaces all three entries with new objects.
				setJSONFile(jsmath,
				            ref mathversion.version,
				            ref mathversion.filesize,
				            ref mathversion.downloadurl,
				            ref mathversion.fileupdatedat,
				            ref mathversion.filename);

			miniversion = new ServerModelVersion();
			setJSONFile(jsminigame,
			            ref miniversion.version,
			            ref miniversion.filesize,
			            ref miniversion.downloadurl,
			            ref miniversion.fileupdatedat,
			            ref miniversion.filename);

			assetversion = new ServerModelVersion();
			setJSONFile(jsasset,
			            ref assetversion.version,
			            ref assetversion.filesize,
			            ref assetversion.downloadurl,
			            ref assetversion.fileupdatedat,
			            ref assetversion.filename);

		}


		/// <summary>
		/// version must be a JSON string, because it is read through .str and then parsed. A
		/// file_file_size of literal null becomes 0. The stored name is the URL's file name without
		/// its extension. When js is null, the fields are zeroed or emptied, but filename is left
		/// as it was.
		/// </summary>
		public void setJSONFile(JSONObject js,
		                        ref int version,
		                        ref long filesize,
		                        ref string downloadurl,
		                        ref string fileupdatedat,
		                        ref string filename)
		{
			if (js !=null)
			{
				version = int.Parse(js.GetField("version").str);
				if (js.GetField("file_file_size").ToString() == "null")
				{
					filesize = 0;
				}
				else
				{
					filesize = Convert.ToInt64(js.GetField("file_file_size").ToString());
				}

				fileupdatedat = js.GetField("file_updated_at").str;
				string fileurl = js.GetField("url").str;
				filename = SlotUtils.removeExtensionFromFile(SlotUtils.getFileNameFromUrl(fileurl));
				// The access token is appended as a query parameter to build the download address.
				downloadurl = fileurl + "?token=" + Constants.API_ACCESS_TOKEN;
			}
			else
			{
				version = 0;
				filesize = 0;
				downloadurl = string.Empty;
				fileupdatedat = string.Empty;
			}

		}

		public string getURL(int machinenumber)
		{
			// Builds API_END_POINT/machines/{machinenumber}/assets, with the token as a query
			// parameter.
			return   Constants.API_END_POINT
				+ "/machines/"+machinenumber + "/assets?token="+Constants.API_ACCESS_TOKEN;
		}

		//Get the Uniy Web URL
		public string getJSONURL()
		{
			// Empty for instances built from JSON text.
			return url;
		}
	}

	[Serializable]
	public class ServerModelVersion
	{
		/// <summary>
		/// A version of 0 means the server listed no bundle of this type.
		/// </summary>
		public int version;

		/// <summary>
		/// Size in bytes; AssetDownLoad converts it to megabytes.
		/// </summary>
		public long filesize;

		public string downloadurl;

		public string fileupdatedat;

		public string filename;
	}
}
