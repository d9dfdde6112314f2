/// <summary>
/// Keeps the player's bet in step with the current machine's allowed bet steps (margins) and the
/// level's limits. SetBetCurrentMachine must run first: it loads paylineCount, clamps the stored
/// bet index and picks either the default step or the saved one. OnBetIncreased and OnBetDecreased
/// then move one step at a time. When a step is accepted, betPerLine is stored in
/// EconomyManager.saveData. totalBet is then derived from it: per-line bet times paylines, or equal
/// to the per-line bet when SlotMachineBase.AllPaylines is set. Each of the three setters ends by
/// raising EventManager.TotalBet with the per-line value.
/// </summary>
public static class BetHandler
{
    /// <summary>
    /// Row count of SlotMachineBase.PaylineGroup, set by SetBetCurrentMachine and used to split a
    /// total bet into per-line bets.
    /// </summary>
    private static int paylineCount;
    public static float totalBet = 0;
    /// <summary>
    /// Backed by EconomyManager.saveData, so the value lives in save data rather than in this
    /// class.
    /// </summary>
    public static float betPerLine
    {
        set
        {
            EconomyManager.saveData.betPerLine = value;
        }
        get
        {
            return EconomyManager.saveData.betPerLine;
        }
    }


    /// <summary>
    /// Returns the margin nearest the level's default bet by scanning the machine's row from the
    /// start until the distance stops shrinking, which finds the closest step when the row is
    /// ascending. Example: margins 10, 20, 50, 100 with default 40 give distances 30, 20, 10, 60,
    /// so 50 is returned. Ties keep the earlier step, and reaching the end returns the last step.
    /// </summary>
    public static float GetDefaultBet(MachineType machine)
    {
        // Machine enum values map to margin rows offset by one.
        int machineIndex = (int)machine - 1;
        float[][] margins = EconomyManager.data.BetMargins();
        float distBetForDef = float.MaxValue, totalBetForDef = -1;
        bool searching = true;
        int j = 0;
        while (searching)
        {
            float currBetInMargin = margins[machineIndex][j];
            float dist = UnityEngine.Mathf.Abs(EconomyManager.data.defaultBet[EconomyManager.currentLevel - 1] - currBetInMargin);
            if (dist < distBetForDef)
            {
                distBetForDef = dist;
                j++;
                if (j >= margins[machineIndex].Length)
                {
                    searching = false;
                    totalBetForDef = margins[machineIndex][j - 1];
                }
            }
            else
            {
                searching = false;
                totalBetForDef = margins[machineIndex][j - 1];
            }
        }

        return totalBetForDef;
    }

    public static void OnBetIncreased(MachineType machine)
    {
        int tempIndex = EconomyManager.betIndex;
        tempIndex += 1;
        float[][] margins = EconomyManager.data.BetMargins();
        int machineIndex = (int)machine - 1;
        int maxBetMarginIndex = margins[machineIndex].Length - 1;
        tempIndex = UnityEngine.Mathf.Clamp(tempIndex, 0, maxBetMarginIndex);
        // The step is taken only if it does not exceed the level's maxBet; otherwise betPerLine
        // keeps its value, but totalBet is still recomputed and the event still fires.
        if (margins[machineIndex][tempIndex] <= EconomyManager.data.maxBet[EconomyManager.currentLevel - 1])
        {
            EconomyManager.betIndex = tempIndex;
            if (!Model.Machine.SlotMachineBase.AllPaylines)
            {
                // Example: a step of 50 over 25 paylines gives 2 per line, and the total below
                // works back to 50.
                betPerLine = margins[machineIndex][tempIndex] / paylineCount;
            }
            else
            {
                betPerLine = margins[machineIndex][tempIndex];
            }
        }

        if (!Model.Machine.SlotMachineBase.AllPaylines)
        {
            totalBet = betPerLine * paylineCount;
        }
        else
        {
            totalBet = betPerLine;
        }

        EventManager.TotalBet(betPerLine);


    }

    public static void OnBetDecreased(MachineType machine)
    {
        int tempIndex = EconomyManager.betIndex;
        tempIndex -= 1;
        float[][] margins = EconomyManager.data.BetMargins();
        int machineIndex = (int)machine - 1;
        int maxBetMarginIndex = margins[machineIndex].Length - 1;
        // Decreasing needs no maxBet check, and clamping holds the index at 0 at the bottom.
        tempIndex = UnityEngine.Mathf.Clamp(tempIndex, 0, maxBetMarginIndex);
        
        EconomyManager.betIndex = tempIndex;
        if (!Model.Machine.SlotMachineBase.AllPaylines)
        {
            betPerLine = margins[machineIndex][tempIndex] / paylineCount;
        }
        else
        {
            betPerLine = margins[machineIndex][tempIndex];
        }


        if (!Model.Machine.SlotMachineBase.AllPaylines)
        {
            totalBet = betPerLine * paylineCount;
        }
        else
        {
            totalBet = betPerLine;
        }

        EventManager.TotalBet(betPerLine);


    }
    public static void SetBetCurrentMachine(MachineType machine,bool defaultBet)
    {
        paylineCount = Model.Machine.SlotMachineBase.PaylineGroup.GetLength(0);
        float[][] margins = EconomyManager.data.BetMargins();
        int machineIndex = (int)machine - 1;
        int maxBetMarginIndex = margins[machineIndex].Length - 1;
        EconomyManager.betIndex = UnityEngine.Mathf.Clamp(EconomyManager.betIndex, 0, maxBetMarginIndex);

        int i = EconomyManager.betIndex;
        // Steps down until the margin fits the level's maxBet; if even index 0 is too high, the
        // index settles at 0.
        while (margins[machineIndex][i] > EconomyManager.data.maxBet[EconomyManager.currentLevel - 1])
        {
            i--;
            EconomyManager.betIndex = i;
            if (i < 0)
            {
                EconomyManager.betIndex = 0;
                break;
            }
        }

        totalBet = 0;
        // The default path replaces the index with the position of the margin nearest the default,
        // so the maxBet walk above only shapes the non-default path.
        if (defaultBet)
        {
            totalBet = GetDefaultBet(machine);
            EconomyManager.betIndex = System.Array.IndexOf(margins[machineIndex], totalBet);
        }
        else
        {
            totalBet = margins[machineIndex][EconomyManager.betIndex];
        }

        if (!Model.Machine.SlotMachineBase.AllPaylines)
        {
            // betPerLine is rewritten only when it no longer multiplies back to the chosen total.
            if (totalBet != betPerLine * paylineCount)
            {
                betPerLine = totalBet / paylineCount;
            }
        }
        else
        {
            if (totalBet != betPerLine)
            {
                betPerLine = totalBet;
            }
        }

        if (!Model.Machine.SlotMachineBase.AllPaylines)
        {
            totalBet = betPerLine * paylineCount;
        }
        else
        {
            totalBet = betPerLine;
        }

        UnityEngine.Debug.Log("SetWinType : Bet " + totalBet + " paylineCount " + paylineCount);

        EventManager.TotalBet(betPerLine);
    }

}
