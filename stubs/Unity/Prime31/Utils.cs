// Stand-in for the Prime31 plug-ins' Utils: logs an object, each item of a list on its own line.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			var list = obj as IEnumerable;
			if (list == null || obj is string) { Debug.Log(obj); return; }
			foreach (object item in list)
				Debug.Log(item);
		}
	}
}
