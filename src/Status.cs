/// <summary>
/// Names the bus game's screens and phases that MyGui.status holds.
/// </summary>
public enum Status
{
	Start,
	Options,
	VehicleChoice,
	LevelChoice,
	Playing,
	Loading,
	MenuPause,
	MenuWin
}
