/*
 * Route and event names shared with the Pomelo server. RE_ values are dotted request routes that
 * ResponseHandler compares against a reply's "route" key. ON_ values are bare event names. Every
 * string must match the server exactly.
 */
namespace Game.SlotGame.Server
{
    public class APIRoutes
    {
        /// <summary>
        /// Gate route whose reply supplies the connector host and port used for RE_ENTER.
        /// </summary>
        public const string RE_CONNECT      = "gate.gateHandler.getConnector";
        public const string RE_JOIN_MACHINE = "connector.entryHandler.joinMachine";
        public const string RE_ENTER        = "connector.entryHandler.enter";
        public const string RE_BROADCAST    = "poker.pokerHandler.general";
        public const string RE_SPIN         = "slot.slotHandler.spin";
        public const string RE_SPIN_STATUS  = "slot.slotHandler.spinStatus";
        public const string RE_STAND_UP     = "connector.entryHandler.standUp";
        public const string RE_LEVEL_UPDATED = "connector.entryHandler.levelUpdated";
        public const string RE_UPDATE_PROFILE = "slot.slotHandler.updateProfile";
        public const string RE_MYFRIEND = "slot.slotHandler.myFriends";
        public const string ON_MULTIPLE_LOGIN   = "multipleLogin";
        public const string ON_LB_UPDATE        = "customLeaderBoard";
        public const string ON_GAME_OVER        = "gameOver";
        public const string ON_BROADCAST_RE     = "generalProgress";
        public const string ON_GAME_STARTED     = "gameStarted";
        public const string ON_JACKPOT          = "jackpot";
        public const string ON_JACKPOT_WINNER   = "jackpotWinner";
        /// <summary>
        /// Keep this spelling as it stands, since matching is exact.
        /// </summary>
        public const string ON_SERVER_MAINTAINENCE = "serverMaintenace";
        public const string ON_SERVER_CLOSED = "kickPlayer";
        public const string ON_CALCULATION_TIME = "calculationTime";
    }
}
