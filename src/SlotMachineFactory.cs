/*
 * Static factory that picks the concrete parts of a machine from its math model data and machine
 * type: payline and reel configurators, spin-outcome calculator, extra-symbol calculators, loader,
 * controller and matcher. Selection follows a fixed priority, so when a model sets several flags
 * the first matching branch wins. It maps machine types to their normal and bonus music. It also
 * supplies per-column row counts and start indices derived from the shared grid size in
 * SlotMachineBase.
 */
using UnityEngine;
using System.Collections.Generic;
using Model.Machine;

public class SlotMachineFactory
{
    /// <summary>
    /// Builds a PaylineConfigurator from the payline mode and payline groups; modelNumber is not
    /// read.
    /// </summary>
    public static PaylineConfigurator PayLineConfigObj(Network.Data.MathModelServerData data, int modelNumber)
    {
        return new Model.Machine.PaylineConfigurator(data.allPaylines, data.PaylineGroup);
    }

    /// <summary>
    /// Priority: any grouped symbol, group wild or nudge wild gives the stacked configurator.
    /// Otherwise expanding or conditional expanding wilds give the expanding one, then
    /// split-multiple its own, else basic.
    /// </summary>
    public static IReelConfigurator ReelConfigObj(Network.Data.MathModelServerData data, int modelNumber)
    {
        IReelConfigurator reelConfigurator = null;
        if (data[modelNumber].nGroupSymbols != 0 || data[modelNumber].isGroupWild || data[modelNumber].isNudgeWild)
        {
            reelConfigurator = new Model.Machine.ReelConfiguratorStacked(data[modelNumber].nGroupSymbols, data[modelNumber].isGroupWild, data[modelNumber].isNudgeWild);
        }
        else if (data[modelNumber].hasExpandingWild || data[modelNumber].hasConditionalExpandingWild)
        {
            reelConfigurator = new Model.Machine.ReelConfiguratorExpanding();
        }
        else if (data[modelNumber].hasSplitMultiple)
        {
            reelConfigurator = new Model.Machine.ReelConfiguratorSplitMultiple(data[modelNumber].splitDoubleSymbol.value, data[modelNumber].splitTripleSymbol.value);
        }
        else
        {
            reelConfigurator = new Model.Machine.ReelConfiguratorBasic();
        }
        return reelConfigurator;
    }

    /// <summary>
    /// Priority: expanding wild, conditional expanding wild, cascading reels, random wild, else
    /// basic. The expanding, cascading and basic branches pass the model's fullWilds array when it
    /// is non-empty, and read its Length, so it must not be null there.
    /// </summary>
    public static ISpinOutcome SpinOutcomeObj(Network.Data.MathModelServerData data, int modelNumber)
    {
        ISpinOutcome spinOutcomeObj = null;

        if (data[modelNumber].hasExpandingWild)
        {
            if (data[modelNumber].specialMathData.fullWilds.Length != 0)
                spinOutcomeObj = new Model.Machine.SpinOutcomeExpandingWildUC(data[modelNumber].specialMathData.fullWilds);
            else
                spinOutcomeObj = new Model.Machine.SpinOutcomeExpandingWildUC();
        }

        else if (data[modelNumber].hasConditionalExpandingWild)
        {
            spinOutcomeObj = new Model.Machine.SpinOutcomeExpandingWildC();
        }

        else if (data.isCascadingReel)
        {
            if (data[modelNumber].specialMathData.fullWilds.Length > 0)
                spinOutcomeObj = new Model.Machine.SpinOutcomeCascading(data[modelNumber].specialMathData.fullWilds);
            else
                spinOutcomeObj = new Model.Machine.SpinOutcomeCascading();
        }

        else if (data[modelNumber].hasRandomWild)
        {
            spinOutcomeObj = new Model.Machine.SpinOutcomeRandomWild(data[modelNumber].randomWildCountProbabilities, data[modelNumber].randomWildCountAwarded, data[modelNumber].randomWildColumnProbabilities);
        }


        else
        {
            if (data[modelNumber].specialMathData.fullWilds.Length > 0)
                spinOutcomeObj = new Model.Machine.SpinOutcomeBasic(data[modelNumber].specialMathData.fullWilds);
            else
                spinOutcomeObj = new Model.Machine.SpinOutcomeBasic();
        }
        return spinOutcomeObj;
    }

    /// <summary>
    /// The special-symbol calculator is added only when the model has special symbols. The XP
    /// calculator is always added last, with an empty list of excluded columns.
    /// </summary>
    public static List<IExtraSymbolCalculator> ExtraSymbolCalculation(Network.Data.MathModelServerData data, int modelNumber, MachineType machine = MachineType.None)
    {
        List<IExtraSymbolCalculator> extraCalculatorObjList = new List<IExtraSymbolCalculator>();
        List<int> notAllowedColumns = new List<int>();


        if (data[modelNumber].hasSpecialSymbol)
        {
            extraCalculatorObjList.Add(new SpecialSymbolCalculator());
        }

        extraCalculatorObjList.Add(new XpSymbolCalculator(notAllowedColumns));


        return extraCalculatorObjList;
    }

    /// <summary>
    /// When loading from resources is on, every machine loads offline. Otherwise only Roman and
    /// Pirate load offline and all other types load online.
    /// </summary>
    public static IMachineLoader GetMachineLoader(MachineType machine)
    {
        if (Constants.LoadMachinesFromResources)
            return new OfflineMachineLoader();
        else
        {
            if (machine == MachineType.Roman || machine == MachineType.Pirate)
            {
                return new OfflineMachineLoader();
            }
            else
            {
                return new OnlineMachineLoader();
            }

        }
    }

    /// <summary>
    /// Types with no case, such as Gems, start no music.
    /// </summary>
    public static void PlaySound(MachineType machine)
    {
        switch (machine)
        {
            case MachineType.Roman:
                Audiomanager.Audio.PlayMusic(Music.RomanMusic);
                break;
            case MachineType.Arabian:
                Audiomanager.Audio.PlayMusic(Music.ArabianMusic);
                break;
            case MachineType.Egyptian:
                Audiomanager.Audio.PlayMusic(Music.EgyptianMusic);
                break;
            case MachineType.Pirate:
                Audiomanager.Audio.PlayMusic(Music.PirateMusic);
                break;
            case MachineType.Racing:
                Audiomanager.Audio.PlayMusic(Music.RacingMusic);
                break;
            case MachineType.BurlesqueController:
                Audiomanager.Audio.PlayMusic(Music.BurlesqueMusic);
                break;
            case MachineType.Sports:
                Audiomanager.Audio.PlayMusic(Music.SportsMusic);
                break;
            case MachineType.Underwater:
                Audiomanager.Audio.PlayMusic(Music.UnderwaterMusic);
                break;
            case MachineType.Cities:
                Audiomanager.Audio.PlayMusic(Music.CitiesMusic);
                break;
            case MachineType.Casino:
                Audiomanager.Audio.PlayMusic(Music.CasinoMusic);
                break;
        }
    }

    /// <summary>
    /// Stops the track that PlaySound starts for the same type.
    /// </summary>
    public static void StopSound(MachineType machine)
    {
        switch (machine)
        {
            case MachineType.Roman:
                Audiomanager.Audio.StopMusic(Music.RomanMusic);
                break;
            case MachineType.Arabian:
                Audiomanager.Audio.StopMusic(Music.ArabianMusic);
                break;
            case MachineType.Egyptian:
                Audiomanager.Audio.StopMusic(Music.EgyptianMusic);
                break;
            case MachineType.Pirate:
                Audiomanager.Audio.StopMusic(Music.PirateMusic);
                break;
            case MachineType.Racing:
                Audiomanager.Audio.StopMusic(Music.RacingMusic);
                break;
            case MachineType.BurlesqueController:
                Audiomanager.Audio.StopMusic(Music.BurlesqueMusic);
                break;
            case MachineType.Sports:
                Audiomanager.Audio.StopMusic(Music.SportsMusic);
                break;
            case MachineType.Underwater:
                Audiomanager.Audio.StopMusic(Music.UnderwaterMusic);
                break;
            case MachineType.Cities:
                Audiomanager.Audio.StopMusic(Music.CitiesMusic);
                break;
            case MachineType.Casino:
                Audiomanager.Audio.StopMusic(Music.CasinoMusic);
                break;
        }
    }

    /// <summary>
    /// Bonus music follows the same type list as the normal music; other types play nothing.
    /// </summary>
    public static void PlayBonusSound(MachineType machine)
    {
        switch (machine)
        {
            case MachineType.Roman:
                Audiomanager.Audio.PlayMusic(Music.RomanBonusMusic);
                break;
            case MachineType.Arabian:
                Audiomanager.Audio.PlayMusic(Music.ArabianBonusMusic);
                break;
            case MachineType.Egyptian:
                Audiomanager.Audio.PlayMusic(Music.EgyptianBonusMusic);
                break;
            case MachineType.Pirate:
                Audiomanager.Audio.PlayMusic(Music.PirateBonusMusic);
                break;
            case MachineType.Racing:
                Audiomanager.Audio.PlayMusic(Music.RacingBonusMusic);
                break;
            case MachineType.BurlesqueController:
                Audiomanager.Audio.PlayMusic(Music.BurlesqueBonusMusic);
                break;
            case MachineType.Sports:
                Audiomanager.Audio.PlayMusic(Music.SportsBonusMusic);
                break;
            case MachineType.Underwater:
                Audiomanager.Audio.PlayMusic(Music.UnderwaterBonusMusic);
                break;
            case MachineType.Cities:
                Audiomanager.Audio.PlayMusic(Music.CitiesBonusMusic);
                break;
            case MachineType.Casino:
                Audiomanager.Audio.PlayMusic(Music.CasinoBonusMusic);
                break;
        }
    }

    /// <summary>
    /// Stops the track that PlayBonusSound starts for the same type.
    /// </summary>
    public static void StopBonusSound(MachineType machine)
    {
        switch (machine)
        {
            case MachineType.Roman:
                Audiomanager.Audio.StopMusic(Music.RomanBonusMusic);
                break;
            case MachineType.Arabian:
                Audiomanager.Audio.StopMusic(Music.ArabianBonusMusic);
                break;
            case MachineType.Egyptian:
                Audiomanager.Audio.StopMusic(Music.EgyptianBonusMusic);
                break;
            case MachineType.Pirate:
                Audiomanager.Audio.StopMusic(Music.PirateBonusMusic);
                break;
            case MachineType.Racing:
                Audiomanager.Audio.StopMusic(Music.RacingBonusMusic);
                break;
            case MachineType.BurlesqueController:
                Audiomanager.Audio.StopMusic(Music.BurlesqueBonusMusic);
                break;
            case MachineType.Sports:
                Audiomanager.Audio.StopMusic(Music.SportsBonusMusic);
                break;
            case MachineType.Underwater:
                Audiomanager.Audio.StopMusic(Music.UnderwaterBonusMusic);
                break;
            case MachineType.Cities:
                Audiomanager.Audio.StopMusic(Music.CitiesBonusMusic);
                break;
            case MachineType.Casino:
                Audiomanager.Audio.StopMusic(Music.CasinoBonusMusic);
                break;
        }
    }

    /// <summary>
    /// Five types get their own controller and any other falls back to Controller. Every controller
    /// gets a fresh SlotMachine for its type, which still needs Setup before it can spin.
    /// </summary>
    public static ControllerAbstract CreateController(MachineType machine)
    {
        ControllerAbstract controller = null;

        switch (machine)
        {
            case MachineType.Roman:
                controller = new RomanController();
                break;
            case MachineType.Arabian:
                controller = new ArabianController();
                break;
            case MachineType.Egyptian:
                controller = new EgyptianController();
                break;
            case MachineType.Underwater:
                controller = new UnderWaterController();
                break;
            case MachineType.Gems:
                controller = new GemsController();
                break;
        }

        if (controller == null)
        {
            controller = new Controller();
        }

        controller.MachineType = machine;
        controller.currentMachine = new SlotMachine(machine);

        return controller;
    }

    /// <summary>
    /// Racing has a fixed layout of 3, 2, 3, 2, 3 rows. Every other type gets rowCount for each
    /// column, so the shared rowCount and columnCount must already be set, as SlotMachine.Setup
    /// does before calling this.
    /// </summary>
    public static int[] GetRowCount(MachineType machine)
    {
        if(machine == MachineType.Racing)
        {
            return new int[]{ 3, 2, 3, 2, 3 };
        }
        int[] rows = new int[SlotMachineBase.columnCount];

        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = SlotMachineBase.rowCount;
        }

        return rows;
    }

    /// <summary>
    /// Returns a zero start index for each column, whatever the machine type.
    /// </summary>
    public static int[] GetRowStartIndex(MachineType machine)
    {
        int[] rows = new int[SlotMachineBase.columnCount];
        return rows;
    }

    /// <summary>
    /// Only the Left direction is told apart. Within it, all-paylines play takes precedence over
    /// machine type, then Pirate and Underwater get their own matchers. Any other direction falls
    /// back to LeftMatcher.
    /// </summary>
    public static AbstractMatcher GetMatcher(PayoutCalculation payoutCalculator, Network.Data.MathModelServerData data, int modelNumber, MachineType machine = MachineType.None)
    {
        MatchDirection matchDirection = data.matchingDirection;
        switch (matchDirection)
        {
            case MatchDirection.Left:
                if (data.allPaylines)
                {
                    return new AllPaylineLeftMatcher(payoutCalculator);
                }
                else if (machine == MachineType.Pirate)
                {
                    return new PiratesLeftMatcher(payoutCalculator);
                }
                else if(machine == MachineType.Underwater)
                {
                    return new UnderWaterLeftMatcher(payoutCalculator);
                }
                else
                {
                    return new LeftMatcher(payoutCalculator);
                }
        }
        return new LeftMatcher(payoutCalculator);
    }
}
