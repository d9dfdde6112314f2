/*
 * Keeps the player's local settings and offer state in static fields backed by PlayerPrefs. The
 * static constructor loads every value once, on first access to the class. Each persisted setter
 * writes the new value as a string under a short numeric key and updates the field. Bools are
 * stored through ToString and read back by comparing the lowercased text with "true". Three
 * properties live only in memory. The Music and Sfx setters also mute or unmute audio sources.
 */
using System;
using UnityEngine;
using SimpleJson;
using Game.SlotGame;

namespace Game.SlotGame.Server
{
    public static class PlayerLocalData
    {
        /// <summary>
        /// These strings are the PlayerPrefs key names. Each must stay unique and unchanged, or an
        /// existing install reads the default instead of its stored value.
        /// </summary>
        const string SFX = "7";
        const string DEVICE_ID = "0";
        const string FIRST_TIME = "1";
        const string NAME = "2";
        const string EMAIL = "3";
        const string FB_ID = "4";
        const string PICURL = "5";
        const string LOGIN_TYPE = "6";
        const string MUSIC = "10";
        const string FAST_SPIN = "11";
        const string IS_REGISTERED = "12";
        const string IS_WEEKEND_DEAL_PURCHASED = "13";
        const string IS_FIRST_DEAL_PURCHASED = "14";
        const string FIRST_DEAL_TIME = "15";
        const string APP_RATED = "16";
        const string LAST_PURCHASE = "17";
        const string FIRST_ULTIMATE = "19";
        const string SECOND_ULTIMATE = "20";
        const string BONUS_SPIN = "22";
        const string BONUS_SHOWN = "23";
        const string ULTIMATE_SHOWN = "24";
        const string THIRD_ULTIMATE = "26";
        const string LAST_DEAL_TIME = "27";
        const string MINE_MINI_JACKPOT_TIME = "34";
        const string MINE_MAJ_JACKPOT_TIME = "35";
        const string OTHER_MINI_JACKPOT_TIME = "36";
        const string OTHER_MAJ_JACKPOT_TIME = "37";

        static bool sfx;
        static bool music;
        static bool fastSpin;
        static bool isRegistered;
        /// <summary>
        /// Never persisted. The constructor sets it to false on every launch.
        /// </summary>
        static bool isBankrupt;
        static string deviceID;
        static bool firstTime;
        static string name;
        static string fb_id;
        static string email;
        static string picUrl;
        static bool isWeekendDealActivated;
        static bool isWeekendDealPurchased;
        static bool isFirstDealActivated;
        static bool isFirstDealPurchased;
        static DateTime firstDealTime;
        static bool isAppRated;
        static long lastPurchase;
        static int firstUltimate;
        static int secondUltimate;
        static bool ultimateShown;
        static int bonusSpin;
        static bool bonusShown;
        static int thirdUltimate;
        static DateTime lastDealTime;

        static DateTime mineMiniJackpotTime;
        static DateTime mineMajJackpotTime;
        static DateTime otherMiniJackpotTime;
        static DateTime otherMajJackpotTime;

        static LoginType loginType;

        /// <summary>
        /// DateTime values are stored with the culture-dependent ToString and read back in the
        /// constructor with DateTime.TryParse.
        /// </summary>
        public static DateTime MineMiniJackpotTime
        {
            get { return mineMiniJackpotTime; }
            set
            {
                mineMiniJackpotTime = value;
                PlayerPrefs.SetString(MINE_MINI_JACKPOT_TIME, value.ToString());
            }
        }

        public static DateTime MineMajJackpotTime
        {
            get { return mineMajJackpotTime; }
            set
            {
                mineMajJackpotTime = value;
                PlayerPrefs.SetString(MINE_MAJ_JACKPOT_TIME, value.ToString());
            }
        }

        public static DateTime OtherMiniJackpotTime
        {
            get { return otherMiniJackpotTime; }
            set
            {
                otherMiniJackpotTime = value;
                PlayerPrefs.SetString(OTHER_MINI_JACKPOT_TIME, value.ToString());
            }
        }

        public static DateTime OtherMajJackpotTime
        {
            get { return otherMajJackpotTime; }
            set
            {
                otherMajJackpotTime = value;
                PlayerPrefs.SetString(OTHER_MAJ_JACKPOT_TIME, value.ToString());
            }
        }

        public static DateTime LastDealTime
        {
            get
            {
                return lastDealTime;
            }
            set
            {
                lastDealTime = value;
                PlayerPrefs.SetString(LAST_DEAL_TIME, value.ToString());
            }
        }

        /// <summary>
        /// Ints are stored as strings and read back with int.Parse in the constructor.
        /// </summary>
        public static int ThirdUltimate
        {
            get
            {
                return thirdUltimate;
            }
            set
            {
                thirdUltimate = value;
                PlayerPrefs.SetString(THIRD_ULTIMATE, value.ToString());
            }
        }

        public static bool BonusShown
        {
            get
            {
                return bonusShown;
            }
            set
            {
                bonusShown = value;
                PlayerPrefs.SetString(BONUS_SHOWN, value.ToString());
            }
        }

        public static int BonusSpin
        {
            get
            {
                return bonusSpin;
            }
            set
            {
                bonusSpin = value;
                PlayerPrefs.SetString(BONUS_SPIN, value.ToString());
            }
        }

        public static bool UltimateShown
        {
            get
            {
                return ultimateShown;
            }
            set
            {
                ultimateShown = value;
                PlayerPrefs.SetString(ULTIMATE_SHOWN, value.ToString());
            }
        }

        public static int FirstUltimate
        {
            get
            {
                return firstUltimate;
            }
            set
            {
                firstUltimate = value;
                PlayerPrefs.SetString(FIRST_ULTIMATE, value.ToString());
            }
        }

        public static int SecondUltimate
        {
            get
            {
                return secondUltimate;
            }
            set
            {
                secondUltimate = value;
                PlayerPrefs.SetString(SECOND_ULTIMATE, value.ToString());
            }
        }

        public static bool IsAppRated
        {
            get
            {
                return isAppRated;
            }

            set
            {
                isAppRated = value;
                PlayerPrefs.SetString(APP_RATED, value.ToString());
            }
        }

        /// <summary>
        /// The only setter that calls PlayerPrefs.Save, which writes the value to disk at once.
        /// HttpAPI uses it to track a pending guest purchase.
        /// </summary>
        public static long LastPurchase
        {
            get
            {
                return lastPurchase;
            }
            set
            {
                lastPurchase = value;
                PlayerPrefs.SetString(LAST_PURCHASE, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public static DateTime FirstDealTime
        {
            get
            {
                return firstDealTime;
            }
            set
            {
                PlayerPrefs.SetString(FIRST_DEAL_TIME, value.ToString());
                firstDealTime = value;
            }
        }

        public static bool IsFirstDealPurchased
        {
            get
            {
                return isFirstDealPurchased;
            }
            set
            {
                PlayerPrefs.SetString(IS_FIRST_DEAL_PURCHASED, value.ToString());
                isFirstDealPurchased = value;
            }
        }

        /// <summary>
        /// Memory only; it is false after every launch.
        /// </summary>
        public static bool IsWeekendDealActivated
        {
            get
            {
                return isWeekendDealActivated;
            }
            set
            {
                isWeekendDealActivated = value;
            }
        }

        /// <summary>
        /// Memory only, like IsWeekendDealActivated.
        /// </summary>
        public static bool IsFirstDealActivated
        {
            get
            {
                return isFirstDealActivated;
            }
            set
            {
                isFirstDealActivated = value;
            }
        }

        public static bool IsWeekendDealPurchased
        {
            get
            {
                return isWeekendDealPurchased;
            }
            set
            {
                PlayerPrefs.SetString(IS_WEEKEND_DEAL_PURCHASED, value.ToString());
                isWeekendDealPurchased = value;
            }
        }

        public static bool IsBankrupt
        {
            get
            {
                return isBankrupt;
            }
            set
            {
                isBankrupt = value;
            }
        }

        public static bool IsRegistered
        {
            get
            {
                return isRegistered;
            }
            set
            {
                PlayerPrefs.SetString(IS_REGISTERED, value.ToString());
                isRegistered = value;
            }
        }

        /// <summary>
        /// Stored as the enum name. The constructor parses it back and falls back to GUEST.
        /// </summary>
        public static LoginType LoginTypeProp
        {
            get
            {
                return loginType;
            }
            set
            {
                PlayerPrefs.SetString(LOGIN_TYPE, value.ToString());
                loginType = value;
            }
        }

        public static string PicUrl
        {
            get
            {
                return picUrl;
            }
            set
            {
                PlayerPrefs.SetString(PICURL, value);
                picUrl = value;
            }
        }

        public static bool FastSpin
        {
            get
            {
                return fastSpin;
            }
            set
            {
                PlayerPrefs.SetString(FAST_SPIN, value.ToString());
                fastSpin = value;
            }
        }

        /// <summary>
        /// Dereferences Audiomanager.Audio, so that object must exist when this setter runs.
        /// Setting false mutes the music source.
        /// </summary>
        public static bool Music
        {
            get
            {
                return music;
            }
            set
            {
                PlayerPrefs.SetString(MUSIC, value.ToString());
                music = value;
                Audiomanager.Audio._musicAudioSource.mute = !Music;
            }
        }

        /// <summary>
        /// Mutes or unmutes both sound-effect sources together.
        /// </summary>
        public static bool Sfx
        {
            get
            {
                return sfx;
            }
            set
            {
                PlayerPrefs.SetString(SFX, value.ToString());
                sfx = value;
                Audiomanager.Audio._sfxAudioSource.mute = !Sfx;
                Audiomanager.Audio._sfxLoudVolAudioSource.mute = !Sfx;
            }
        }

        public static bool FirstTime
        {
            get
            {
                return firstTime;
            }
            set
            {
                PlayerPrefs.SetString(FIRST_TIME, value.ToString());
                firstTime = value;
            }
        }

        public static string DeviceID
        {
            get
            {
                return deviceID;
            }
            set
            {
                PlayerPrefs.SetString(DEVICE_ID, value);
                deviceID = value;
            }
        }

        public static string Email
        {
            get
            {
                return email;
            }
            set
            {
                PlayerPrefs.SetString(EMAIL, value);
                email = value;
            }
        }

        public static string Fb_id
        {
            get
            {
                return fb_id;
            }
            set
            {
                PlayerPrefs.SetString(FB_ID, value);
                fb_id = value;
            }
        }

        public static string Name
        {
            get
            {
                return name;
            }
            set
            {
                PlayerPrefs.SetString(NAME, value);
                name = value;
            }
        }

        /// <summary>
        /// Runs before any member of the class is first used. Missing bool keys default to true for
        /// FirstTime, Sfx and Music and to false for the rest.
        /// </summary>
        static PlayerLocalData()
        {
            firstTime = PlayerPrefs.GetString(FIRST_TIME, "true").ToLower() == "true";
            sfx = PlayerPrefs.GetString(SFX, "true").ToLower() == "true";
            music = PlayerPrefs.GetString(MUSIC, "true").ToLower() == "true";
            fastSpin = PlayerPrefs.GetString(FAST_SPIN, "false").ToLower() == "true";
            isRegistered = PlayerPrefs.GetString(IS_REGISTERED, "false").ToLower() == "true";
            ultimateShown = PlayerPrefs.GetString(ULTIMATE_SHOWN, "false").ToLower() == "true";
            bonusShown = PlayerPrefs.GetString(BONUS_SHOWN, "false").ToLower() == "true";
            isWeekendDealPurchased = PlayerPrefs.GetString(IS_WEEKEND_DEAL_PURCHASED, "false").ToLower() == "true" ? true : false;
            isFirstDealPurchased = PlayerPrefs.GetString(IS_FIRST_DEAL_PURCHASED, "false").ToLower() == "true" ? true : false;
            isAppRated = PlayerPrefs.GetString(APP_RATED, "false").ToLower() == "true";
            // A missing key reads the fixed default text. If that text or a stored value cannot be
            // parsed under the device culture, TryParse leaves the field at DateTime.MinValue.
            DateTime.TryParse(PlayerPrefs.GetString(FIRST_DEAL_TIME, "01/06/2013 12:32:07 PM"), out firstDealTime);
            DateTime.TryParse(PlayerPrefs.GetString(LAST_DEAL_TIME, "01/06/2013 12:32:07 PM"), out lastDealTime);
            DateTime.TryParse(PlayerPrefs.GetString(MINE_MINI_JACKPOT_TIME, "01/06/2013 12:32:07 PM"), out mineMiniJackpotTime);
            DateTime.TryParse(PlayerPrefs.GetString(MINE_MAJ_JACKPOT_TIME, "01/06/2013 12:32:07 PM"), out mineMajJackpotTime);
            DateTime.TryParse(PlayerPrefs.GetString(OTHER_MINI_JACKPOT_TIME, "01/06/2013 12:32:07 PM"), out otherMiniJackpotTime);
            DateTime.TryParse(PlayerPrefs.GetString(OTHER_MAJ_JACKPOT_TIME, "01/06/2013 12:32:07 PM"), out otherMajJackpotTime);
            isBankrupt = false;
            deviceID = PlayerPrefs.GetString(DEVICE_ID);
            name = PlayerPrefs.GetString(NAME, "Guest");
            picUrl = PlayerPrefs.GetString(PICURL);
            email = PlayerPrefs.GetString(EMAIL);
            fb_id = PlayerPrefs.GetString(FB_ID);
            // long.Parse throws on non-numeric stored text. An exception thrown in a static
            // constructor makes the type unusable.
            lastPurchase = long.Parse(PlayerPrefs.GetString(LAST_PURCHASE, "0"));
            // These four go through the setters, not the fields. On the first run, the random
            // default is written to PlayerPrefs and stays fixed after that. Random.Range with ints
            // excludes the maximum, so the values fall in 0 to 9, 20 to 29, 80 to 89 and 225 to
            // 234.
            FirstUltimate = int.Parse(PlayerPrefs.GetString(FIRST_ULTIMATE, UnityEngine.Random.Range(0, 10).ToString()));
            BonusSpin = int.Parse(PlayerPrefs.GetString(BONUS_SPIN, UnityEngine.Random.Range(20, 30).ToString()));
            SecondUltimate = int.Parse(PlayerPrefs.GetString(SECOND_ULTIMATE, UnityEngine.Random.Range(80, 90).ToString()));
            ThirdUltimate = int.Parse(PlayerPrefs.GetString(THIRD_ULTIMATE, UnityEngine.Random.Range(225, 235).ToString()));

            try
            {
                // An unknown stored name makes Enum.Parse throw, and the catch sets GUEST.
                loginType = (LoginType)System.Enum.Parse(typeof(LoginType), PlayerPrefs.GetString(LOGIN_TYPE, LoginType.GUEST.ToString()));
            }
            catch (Exception)
            {
                loginType = LoginType.GUEST;
            }

            // On the first launch, FirstDealTime is set to thirty minutes from now. FirstTime is
            // then saved as false, so this runs once per install.
            if (firstTime)
            {
                FirstDealTime = DateTime.Now.Add(new TimeSpan(0, 30, 0));
                FirstTime = false;
            }
        }
    }
}
