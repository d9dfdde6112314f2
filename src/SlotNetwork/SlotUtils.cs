using System.Collections.Generic;

namespace SlotNetwork
{
	/// <summary>
	/// Helpers for the version lists and download file names of the machine downloads.
	/// </summary>
	public static class SlotUtils
	{
		/// <summary>
		/// Whether the list holds the name; a list not made yet holds nothing.
		/// </summary>
		public static bool isMatch(List<string> list, string name)
		{
			return list != null && list.Contains(name);
		}

		/// <summary>
		/// The last path segment of a URL, without its query: "http://h/files/m5_v2.unity3d"
		/// gives "m5_v2.unity3d".
		/// </summary>
		public static string getFileNameFromUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return string.Empty;
			int query = url.IndexOf('?');
			if (query >= 0)
				url = url.Substring(0, query);
			return url.Substring(url.LastIndexOf('/') + 1);
		}

		/// <summary>
		/// The file name without its last extension: "m5_v2.unity3d" gives "m5_v2".
		/// </summary>
		public static string removeExtensionFromFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return string.Empty;
			int dot = fileName.LastIndexOf('.');
			return dot > 0 ? fileName.Substring(0, dot) : fileName;
		}
	}
}
