using UnityEngine;
using System.IO;
using System.Collections;

namespace SlotNetwork
{
	public class FileOperation
	{
		public static byte[] LoadedByteFile = null;
		public static float LoadedByteProgress = 0;
		public static string androidstring = null;
		
		public static void WriteStringToFile (string str, string filename)
		{
			string combinepath = PathForDocumentsFile (filename);
			
			FileStream fs = new FileStream (combinepath, FileMode.Create, FileAccess.ReadWrite);
			StreamWriter sw = new StreamWriter (fs);
			// FileMode.Create truncates an existing file, and WriteLine adds a line terminator
			// after the text.
			sw.WriteLine (str);
			sw.Close ();
			fs.Close ();
			
		}
		
		public static string ReadStringFromFile (string filename)
		{
			string combinepath = PathForDocumentsFile (filename);
			if (File.Exists (combinepath)) 
			{
				FileStream fs = new FileStream (combinepath, FileMode.Open, FileAccess.ReadWrite);
				
				StreamReader sr = new StreamReader (fs);
				// Returns only the first line, which is the whole text that WriteStringToFile
				// wrote when that text has no line breaks of its own.
				string str = sr.ReadLine ();
				sr.Close ();
				fs.Close ();
				return str;
			} 
			else 
			{				
				return null;
			}
		}
		
		public static void WriteByteToFile (byte[] bytes, string filename)
		{
			string combinepath = PathForDocumentsFile (filename);
			
			Debug.Log("FILE PATH "+combinepath);
			File.WriteAllBytes (combinepath, bytes);
		}
		
		public static byte[] ReadByteFromFile (string filename)
		{
			string combinepath = PathForDocumentsFile (filename);
			
			if (File.Exists (combinepath)) 
			{
				return File.ReadAllBytes (combinepath);
			} 
			else 
			{
			
				return null;
			}
		}
		
		public static byte[] getBytesFromString (string inputString)
		{
			return System.Text.Encoding.UTF8.GetBytes (inputString);
		}
		
		public static string ReadStringFromByteFile (string filename)
		{
			// ReadByteFromFile returns null for a missing file, and Encoding.GetString throws
			// ArgumentNullException in that case.
			return System.Text.Encoding.UTF8.GetString (ReadByteFromFile (filename));
		}
		
		public static IEnumerator readbyteFromStreamingAssetFolder (string path)
		{
			WWW loadbytefile = new WWW (path);
			while (!loadbytefile.isDone) 
			{
				LoadedByteProgress = loadbytefile.progress;
			}
			
			LoadedByteFile = loadbytefile.bytes;
			
			yield return loadbytefile;
			
		}
		
		public static IEnumerator readStringFromAndroidStreaming (string path)
		{
			WWW loadDb = new WWW (path);
			do {  
			} 
			while (!loadDb.isDone);
			
			yield return loadDb;
			
			androidstring = loadDb.text;
		}
		
		public static IEnumerator WriteByteFileInAndroid (string inputstring, string path)
		{
			WWW loadDb = new WWW (path);
			do {  
			} 
			while (!loadDb.isDone);
			
			yield return loadDb;
			
			// The first parameter is the destination file path, and path is the WWW source.
			File.WriteAllBytes (inputstring, loadDb.bytes);
		}
		
		public static string PathForDocumentsFile (string filename)
		{
			return filename;
		}
	}
}
