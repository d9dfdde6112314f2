/*
 * Holds a player's server profile and the game save state derived from it. UpdateServerProfile,
 * which the constructor also runs, parses the profile fields and builds a new SaveData with level,
 * coins, XP, purchase count, celebrations, unlock mask and bet settings. UpdateLocalWithServerData
 * then installs that SaveData into EconomyManager, fills in missing celebration arrays, saves to
 * file and announces the coin total. Each server update replaces the SaveData instead of merging
 * into it, so UpdateLocalWithServerData must follow the update it should apply.
 */
using System;
using Model.Machine;
using SimpleJson;
using UnityEngine;


	namespace Game.SlotGame.Server
	{
		public class ProfileData
		{
			private string id;
			private string uniqueId;
			private string loginToken;
			private string lastLoginToken;
			private string first_name;
			private string lastName;
			private string email;
			private string fbId;	
			private string country;
			private string deviceID;
			private int bestPosition;
			private int numOfTournamentsParticipated;
			private long biggestTournWinAmt;
			private string playerSince;
			private string imageUrl;
			private bool deviceChanged;
			private bool updateRequired;
			private int giftCount;
			private bool firstTimeSync;
			private bool isFBConnected;
			private long version;
		
			/// <summary>
			/// Rebuilt on every UpdateServerProfile call.
			/// </summary>
			private SaveData savedData;
			
			public ProfileData(string json)
			{
				UpdateServerProfile(json);
			}
			
			/// <summary>
			/// Works from the SaveData built by the latest UpdateServerProfile call and makes it
			/// EconomyManager's current save data.
			/// </summary>
			public void UpdateLocalWithServerData(string json)
			{
				EconomyManager.saveData = savedData;
				//update the profile pic if any...
				EconomyManager.saveData.GetFBData();
				
				// If either array is still null after the save data is installed, it is created
				// with one slot per WinCelebration member.
				if(EconomyManager.celebrationCount == null)
					EconomyManager.celebrationCount = new int[Enum.GetNames(typeof(WinCelebration)).Length];
				if(EconomyManager.celebrationReward == null)
					EconomyManager.celebrationReward = new float[Enum.GetNames(typeof(WinCelebration)).Length];
				
				EconomyManager.SaveDataToFile(false);
				EventManager.ChangeTotalCoins(EconomyManager.totalCoins, 0,50);
			}
			
			public void UpdateServerProfile(string jsonData)
			{
				JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( jsonData );
				
				Id = APIDataParser.ParseString( jsonObj["id"] );
				// unique_id is optional. When absent, an update keeps the previous value and a new
				// profile leaves it null.
				if(jsonObj.ContainsKey("unique_id"))
					uniqueId = APIDataParser.ParseString( jsonObj["unique_id"] );
				LoginToken = APIDataParser.ParseString( jsonObj["login_token"] );
				LastLoginToken = APIDataParser.ParseString( jsonObj["previous_login_token"] );
				First_name = APIDataParser.ParseString( jsonObj["first_name"] );
				LastName = APIDataParser.ParseString( jsonObj["last_name"] );
				Email = APIDataParser.ParseString( jsonObj["email"] );
				Country = APIDataParser.ParseString( jsonObj["country"] );
				BestPosition = APIDataParser.ParseInt( jsonObj["best_position_in_tournament"] );
				NumOfTournamentsParticipated = APIDataParser.ParseInt( jsonObj["num_of_tournament_participated"] );
				BiggestTournWinAmt = APIDataParser.ParseLong( jsonObj["biggest_tournament_win_amount"] );
				ImageUrl = APIDataParser.ParseString( jsonObj["image_url"] );
				PlayerSince = APIDataParser.ParseString( jsonObj["player_since"] );
				// Boolean.Parse throws unless the text is true or false in any case, so
				// device_changed, is_fb_connected and update_required must be present.
				// first_fb_sync is null-checked below.
				deviceChanged = Boolean.Parse( APIDataParser.ParseString( jsonObj["device_changed"] ) );
				isFBConnected = Boolean.Parse( APIDataParser.ParseString( jsonObj["is_fb_connected"] ) );	
				// The GiftCount setter stores negative counts as 0.
				GiftCount = APIDataParser.ParseInt( jsonObj["gift_count"] );
				updateRequired = Boolean.Parse( APIDataParser.ParseString( jsonObj["update_required"] ) );
				
				savedData = new SaveData();
				
				//first time fb connect done?
				if(APIDataParser.ParseString( jsonObj["first_fb_sync"] ) == null){
					FirstFBSync = false;
				}else{
					FirstFBSync = Boolean.Parse( APIDataParser.ParseString( jsonObj["first_fb_sync"] ));
				}
				
				savedData.TotalIAPmade = APIDataParser.ParseInt( jsonObj["total_iap_made"] );
				// A parsed value of -1 is stored as 0.
				if(savedData.TotalIAPmade == -1)
					savedData.TotalIAPmade = 0;
				// specific game material
				savedData.level = APIDataParser.ParseInt( jsonObj["current_level"] );
				savedData.totalCoins = APIDataParser.ParseDouble( jsonObj["total_coins"] );
				savedData.totalXp = APIDataParser.ParseDouble( jsonObj["stars"] );
				
				ExtractCelebrations( jsonObj );
				
				#region LockMasks
				savedData.lockMask = APIDataParser.ParseInt( jsonObj["machine_unlocked"] );
				savedData.betPerLine = APIDataParser.ParseFloat(jsonObj["bet_per_line"]);
				savedData.betIndex = APIDataParser.ParseInt(jsonObj["bet_index"]);
				#endregion

				// Copies the version field, which only the Version setter changes. Set Version
				// before calling this for the SaveData to carry it.
				savedData.version = version;
			}
			
			/// <summary>
			/// "celebration" holds a JSON string whose "celebrations" and "reward" entries are
			/// comma lists. Each array gets one slot fewer than the number of pieces, so the last
			/// piece is dropped. For example, "3,0,5," gives {3,0,5}, "3,0,5" gives {3,0}, and
			/// "3,,5," gives {3,0,5} because empty pieces stay 0. int.Parse and float.Parse throw
			/// on non-numeric pieces, and float.Parse uses the current culture.
			/// </summary>
			private void ExtractCelebrations(JsonObject profileDataJson)
			{
				string celebrationString = APIDataParser.ParseString( profileDataJson["celebration"] );			
				if(celebrationString != null)
				{
					JsonObject celebrationData = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( celebrationString );
					
					// Without a "celebrations" key both arrays keep their SaveData defaults. With
					// one, "reward" is read without a key check.
					if( celebrationData != null && celebrationData.ContainsKey("celebrations") )
					{
						string number = APIDataParser.ParseString( celebrationData["celebrations"] );
						string[] numberArray = null;
						if(number!=null)
						{
							numberArray = number.Split(new char[] { ',' });	
							savedData.celebrationCount = new int[numberArray.Length-1];
							for(int i=0;i<numberArray.Length-1;i++){
								if(numberArray[i] != null && numberArray[i].Length > 0)
									savedData.celebrationCount[i] = int.Parse(numberArray[i]);
							}
						}
						
						number = APIDataParser.ParseString( celebrationData["reward"] );
						numberArray = null;
						if(number!=null)
						{
							numberArray = number.Split(new char[] { ',' });
							savedData.celebrationReward = new float[numberArray.Length-1];
							for(int i=0;i<numberArray.Length-1;i++){
								if(numberArray[i] != null && numberArray[i].Length > 0)
									savedData.celebrationReward[i] = float.Parse(numberArray[i]);
							}
						}
					}
				}
			}

			public SaveData SavedData {
				get {
					return savedData;
				}
				set {
					savedData = value;
				}
			}
			
			public string Id {
				get {
					return id;
				}
				set {
					id = value;
				}
			}

			public string LoginToken {
				get {
					return loginToken;
				}
				set {
					loginToken = value;
				}
			}

			public string LastLoginToken {
				get {
					return lastLoginToken;
				}
				set {
					lastLoginToken = value;
				}
			}

			public string First_name {
				get {
					return first_name;
				}
				set {
					first_name = value;
				}
			}

			public string LastName {
				get {
					return lastName;
				}
				set {
					lastName = value;
				}
			}

			public string Email {
				get {
					return email;
				}
				set {
					email = value;
				}
			}

			public string FbId {
				get {
					return fbId;
				}
				set {
					fbId = value;
				}
			}

			public string Country {
				get {
					return country;
				}
				set {
					country = value;
				}
			}
			
			public long Version {
				get {
					return version;
				}
				set {
					version = value;
				}
			}
			
			public string DeviceID {
				get {
					return deviceID;
				}
				set {
					deviceID = value;
				}
			}

			public int BestPosition {
				get {
					return bestPosition;
				}
				set {
					bestPosition = value;
				}
			}

			public int NumOfTournamentsParticipated {
				get {
					return numOfTournamentsParticipated;
				}
				set {
					numOfTournamentsParticipated = value;
				}
			}

			public long BiggestTournWinAmt {
				get {
					return biggestTournWinAmt;
				}
				set {
					biggestTournWinAmt = value;
				}
			}

			public string ImageUrl {
				get {
					return imageUrl;
				}
				set {
					imageUrl = value;
				}
			}

			public string PlayerSince {
				get {
					return playerSince;
				}
				set {
					playerSince = value;
				}
			}

			public bool UpdateRequired {
				get {
					return updateRequired;
				}
				set {
					updateRequired = value;
				}
			}
			
			public string UniqueId {
				get {
					return uniqueId;
				}
				set {
					uniqueId = value;
				}
			}
			
			/// <summary>
			/// Clamps negative values to 0. For example, setting -2 stores 0.
			/// </summary>
			public int GiftCount {
				get {
					return giftCount;
				}
				set {
					giftCount = value;
					if (giftCount < 0)
						giftCount = 0;
				}
			}

			public bool DeviceChanged {
				get {
					return deviceChanged;
				}
				set {
					deviceChanged = value;
				}
			}

			public bool IsFBConnected {
				get {
					return isFBConnected;
				}
				set {
					isFBConnected = value;
				}
			}

			public bool FirstFBSync {
				get {
					return firstTimeSync;
				}
				set {
					firstTimeSync = value;
				}
			}

		}
	}
