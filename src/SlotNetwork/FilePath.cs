/*
 * Static path prefixes for Unity's persistent-data and streaming-assets folders, each ending in a
 * slash and computed when the class is first used.
 */
using UnityEngine;

namespace SlotNetwork
{
	public class FilePath
	{
		public static string versioncontrolpath = Application.persistentDataPath + "/";
		
		public static string bundleinfopath = Application.streamingAssetsPath + "/";
		
		public static string first_machine_android_streaming_path = Application.streamingAssetsPath + "/";
		public static string persistentpath = Application.persistentDataPath + "/";
		public static string streamingAssetPath = Application.streamingAssetsPath + "/";

	}

}
