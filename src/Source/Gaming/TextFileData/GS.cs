/*
 * Loads the GameData text asset from Resources at Start and splits it into non-empty lines. It
 * counts the first line's tab-separated fields, then copies fields 0–3 of every line into the
 * PlayerName, PlayerAge, GameData1 and GameData2 lists in line order and logs each row.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace Source.Gaming.TextFileData
{
    [Serializable]
    public class GS : MonoBehaviour
    {
        public int totalColumns;
        public List<List<string>> iData;

        public List<string> PlayerName;
        public List<string> PlayerAge;
        public List<string> GameData1;
        public List<string> GameData2;
        public List<string> GameData3;
        public List<string> GameData4;
        public List<string> GameData5;

        public string GameDataInString;
        public string[] str;
        void Start()
        {
            PlayerName = new List<string>();
            Load_GameData();
        }
        public void Load_GameData()
        {
            // The as-cast yields null if the asset is missing or is not text, and reading .text
            // then throws.
            TextAsset txtAssetData = Resources.Load("GameData") as TextAsset;
            GameDataInString = txtAssetData.text;

            // to calculate Total Columns we read 1st row in Game Data and split it from '\t'(get total words in that row)
            str = GameDataInString.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the first line is measured; StoreData does not use this count.
            totalColumns = str[0].Split('\t').Length;

            StoreData();

        }
        /// <summary>
        /// Every line needs at least four tab-separated fields, or the indexing throws; lists stay
        /// aligned by line, so index i refers to the same row in each.
        /// </summary>
        private void StoreData()
        {
            for (int i = 0; i < str.Length; i++)
            {
                PlayerName.Add(str[i].Split('\t')[0]);

                PlayerAge.Add(str[i].Split('\t')[1]);

                GameData1.Add(str[i].Split('\t')[2]);
                GameData2.Add(str[i].Split('\t')[3]);
            }
            for (int i = 0; i < str.Length; i++)
            {
                Debug.Log(PlayerName[i] + " " + PlayerAge[i] + " " + GameData1[i] + " " + GameData2[i]);
            }

        }
    }
}
