/*
 * Holds one tournament reward entry read from a JSON object, with rank, points, prize, machine id
 * and name, and an optional id. HttpAPI.TournamentStatus builds one of these from each array
 * element it receives.
 */
using SimpleJson;

namespace Game.SlotGame.Server
{
    public class TournamentResultData
    {
        private int rank;
        private int points;
        private long prize;
        private int machineID;
        private string machineName;
        private string id;

        /// <summary>
        /// Only "id" is checked with ContainsKey; the other five keys are indexed directly. Any
        /// exception thrown here is caught by TournamentStatus, which then calls back with null for
        /// the whole list.
        /// </summary>
        public TournamentResultData(string jsonData)
        {
            JsonObject jd = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jsonData);
            if (jd.ContainsKey("id"))
            {
                this.id = APIDataParser.ParseString(jd["id"]);
            }

            this.prize = APIDataParser.ParseLong(jd["prize"]);
            this.machineID = APIDataParser.ParseInt(jd["machine_id"]);
            this.rank = APIDataParser.ParseInt(jd["rank"]);
            // The JSON key is the singular "point", while the property is named Points.
            this.points = APIDataParser.ParseInt(jd["point"]);

            this.machineName = APIDataParser.ParseString(jd["machine_name"]);
        }

        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        public long Prize
        {
            get { return prize; }
            set { prize = value; }
        }

        public int MachineID
        {
            get { return machineID; }
            set { machineID = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
    }
}
