/*
 * Static registry of player profiles keyed by the "id" field. AddProfile creates a profile for an
 * unseen id or refreshes the existing one in place. The first profile ever added becomes
 * MyProfile.
 */
using System.Collections.Generic;
using SimpleJson;

namespace Game.SlotGame.Server
{
	public class ProfileManager
	{
		public static List<ProfileData> profiles = new List<ProfileData>();
		
		private static ProfileData myProfile;
		
		public static void AddProfile(string json)
		{
			JsonObject jsonObj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( json );
			
			ProfileData profileData = GetProfile(APIDataParser.ParseString( jsonObj["id"] ));
		
			if( profileData == null )
			{
				ProfileData profile = new ProfileData(json);
				profiles.Add(profile);
				
				// Runs only when the list holds exactly one entry after the add, so later profiles
				// never replace MyProfile automatically; only the setter can.
				if(profiles.Count == 1)
					MyProfile = profiles[0];
			}
			else
			{
				profileData.UpdateServerProfile(json);
			}
		}
		
		/// <summary>
		/// Matches by reference, since ProfileData does not override Equals.
		/// </summary>
		public static bool IsProfileExist(ProfileData item)
		{
			return profiles.Contains(item);
		}
		
		public static List<ProfileData> GetProfiles()
		{
			return profiles;
		}
		
		/// <summary>
		/// Linear search that returns the first profile with a matching Id, or null when there is
		/// none.
		/// </summary>
		public static ProfileData GetProfile(string id)
		{
			if(profiles.Exists(x => x.Id == id)){
				return profiles.Find(profile => profile.Id == id);
			}
			
			return null;
		}
		
		public static ProfileData MyProfile {
			get {
				return myProfile;
			}
			set {
				myProfile = value;
			}
		}
	}
}
