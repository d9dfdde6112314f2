/*
 * Checks whether the player's XP has reached the current level's threshold. If so, it grants the
 * level-up bonus, advances one level, queues the unlock and level-up screens and logs an analytics
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class LevelHandler
{
    static int unlockedLvl;
    public static bool LevelUpped;
    

    public static void CheckLevelClear()
    {
        // Levels are 1-based while the data arrays are 0-based, and one call advances at most one
        // level.
        if (EconomyManager.totalXp >= EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1])
        {
            EconomyManager.totalCoins += EconomyManager.data.LevelUpBonus[EconomyManager.currentLevel - 1];
            EconomyManager.currentLevel++;
            // The old spin count is kept for the analytics event before it is reset.
            var levelSpins = EconomyManager.saveData.lvlSpins;
            EconomyManager.saveData.lvlSpins = 0;

            // for win ui 
            LevelUpped = true;
            if (EconomyManager.data.MachineUnlock.ContainsKey(EconomyManager.currentLevel))
            {
                // The queued action reads the static unlockedLvl when it runs, not when it is
                // queued.
                unlockedLvl = EconomyManager.currentLevel;
                EconomyManager.UnLockMachine(EconomyManager.data.MachineUnlock[EconomyManager.currentLevel]);
                CommandQueue.AddAction((callBack) => MachineUnlock.Activate(EconomyManager.data.MachineUnlock[unlockedLvl], callBack), 0f, CommandType.UnLockMachine);
            }
            CommandQueue.AddAction((callBack) => GameController.ControllerInstance.ShowLevelUp(callBack), 0, CommandType.LevelUpded);

            string eventName = Constants.CustomEvents.LevelClear.ToString();
            IDictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Machine", GameController.ControllerInstance.MachineType);
            eventData.Add("Level", EconomyManager.currentLevel);
            eventData.Add("Spins", levelSpins);
            UnityAnalytics.CustomEvent(eventName, eventData);
        }
    }
}
