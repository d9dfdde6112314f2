/// <summary>
/// Play mode of the current machine controller; NormalSpin is the default.
/// </summary>
public enum GameStatesTypes
{
	NormalSpin,
	AutoSpin,
	FreeSpin,
	MiniGame,
	Disabled
}
