using UnityEngine;
using System.Collections.Generic;
using System;
using ParsersClasses;

namespace GameVersioning
{
	public abstract class VersionParser
	{
		public abstract List<Version> getAssetVersioning(string jsonstring);
		
		public abstract JSONObject getJSONObject();

		public abstract void PrintVersions(List<Version> versions);
	}

	[Serializable]
	public class Version
	{
		public int id; //id of the latest versions
		
		public int version; //Version available
	}

	/// <summary>
	/// Versions perser.
	/// </summary>
	public class VersParser : VersionParser
	{
		JSONObject _js;

		public VersParser()
		{

		}
		
		//get the asset version form server
		public override List<Version> getAssetVersioning(string jsonstring)
		{
			List<Version> versions = new List<Version>();
			
			_js = new JSONObject (jsonstring);
			
			JSONObject versionsobj = _js.GetField ("versions");

			Debug.Log ("Version Object string " + versionsobj.ToString());
			
			for (int i = 0; i < versionsobj.Count ; i++)
			{
				Version version = new Version ();
				
				// id is a JSON number and is read through ToString; version is a JSON string and
				// is read through str.
				version.id = int.Parse (versionsobj [i].GetField ("id").ToString());
				
				version.version = int.Parse (versionsobj [i].GetField ("version").str);
				
				versions.Add (version);
			}
			
			return versions;
		}

		public override JSONObject getJSONObject ()
		{
			return _js;
		}
		
		public override void PrintVersions(List<Version> versions)
		{
			foreach (Version ver in versions)
			{
				Debug.Log ("ID " + ver.id + " , Versions " + ver.version);
			}
		}
	}

	/// <summary>
	/// Asset version.
	/// </summary>
	[Serializable]
	public class AssetVersions:VersParser
	{
		public int active_asset_version;

		/// <summary>
		/// List of asset version
		/// </summary>
		public List<Version> versions;

		/// <summary>
		/// Parser class for asset version.
		/// </summary>
		/// <param name="json_string">Json_string.</param>
		public AssetVersions(string json_string)
		{
			versions =getAssetVersioning(json_string);
			PrintVersions(versions);
			//Get the active asset version id
			active_asset_version = int.Parse(getJSONObject().GetField("active_game_asset_version_id").ToString());
		}
	}

	/// <summary>
	/// Mini game asset version.
	/// </summary>
	[Serializable]
	public class MiniGameAssetVersion: VersParser
	{	
		public int active_asset_id;
		
		/// <summary>
		/// List of asset version
		/// </summary>
		public List<Version> versions;

		public MiniGameAssetVersion(string jsonstring)
		{
			versions = getAssetVersioning(jsonstring);
			// Same ordering rule: getJSONObject returns the object parsed by getAssetVersioning
			// just above.
			active_asset_id = int.Parse(getJSONObject().GetField("active_asset_id").ToString());
		}
	}

	/// <summary>
	/// Math model asset verion.
	/// </summary>
	[Serializable]
	public class MathModelAssetVerion:VersParser
	{
		public int active_math_model_version;
		
		/// <summary>
		/// List of asset version
		/// </summary>
		public List<Version> versions;

		public MathModelAssetVerion(string jsonstring)
		{
			versions = getAssetVersioning(jsonstring);
			active_math_model_version = int.Parse(getJSONObject().GetField("active_math_model_version_id").ToString());
		}
	}
}
