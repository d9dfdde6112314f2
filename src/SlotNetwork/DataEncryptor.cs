#if UNITY_WEBPLAYER
using UnityEngine;
#else
using System.Net.Sockets;
#endif

namespace SlotNetwork
{
	public class DataEncryptor
	{
		public static T Encrypt<T>(T data)
		{
			return data;
		}
	
		public static T Decrypt<T>(T decryptData)
		{
			return decryptData;
		}
	}
}
