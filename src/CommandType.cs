/// <summary>
/// Tags of queued level-up actions. The value is the action's priority in CommandQueue: a
/// machine unlock shows before the level-up dialog, and both before the free-spin (62..57) and
/// bonus (85..83) dialogs queued on the same spin.
/// </summary>
public enum CommandType
{
	UnLockMachine = 91,
	LevelUpded = 90
}
