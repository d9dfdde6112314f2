using System;
using GameVersioning;
using ParsersClasses;
using UnityEngine;

namespace SlotNetwork
{
	[Serializable]
	public class NetworkStatus
	{
		private string jsontext;

		//Chesk whether there is internet connection
		bool isNetworkAvailable = true;
		
		public string SERVERJSONTEXT{
			get{
				return jsontext;
			}
			set{
				jsontext = value;
			}
		}
		/// <summary>
		/// Gets the network status.
		/// </summary>
		/// <returns><c>true</c>, if network status was gotten, <c>false</c> otherwise.</returns>
		public bool getNetworkStatus()
		{
			return isNetworkAvailable;
		}

		/// <summary>
		/// Gets the server.
		/// </summary>
		/// <returns>The server.</returns>
		public ServerJsonFile getServer()
		{
			ServerJsonFile server = null;
			if (!string.IsNullOrEmpty(jsontext))
			{
				server = new ServerJsonFile(jsontext);
			}
			
			return server;
		}

	}
}
