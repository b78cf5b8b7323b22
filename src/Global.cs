/// <summary>
/// State shared by the bus game's scripts; static, so it survives Application.LoadLevel.
/// </summary>
public static class Global
{
	public static int PassengersCounter;
	public static float TotalTime;
	public static int Cash;
	public static int CarLevel;
	public static int BusIndex;
	public static int RouteIndex;
	public static int CurPassengerIndex;

	// Held control buttons, set by MyGui while playing.
	public static bool Throttle;
	public static bool Brake;
	public static bool ArmForward;
}
