using UnityEngine;

/// <summary>
/// The bus: driven by MyGui's throttle and brake buttons and steered by the Horizontal axis.
/// </summary>
public class MyCarController : CarEngine
{
	// Sideways speed, which MySoundController turns into the skid's volume.
	public float slipVelo;

	public override void Update()
	{
		if (Global.Throttle)
		{
			boost = 1;
		}
		else if (Global.Brake)
		{
			boost = -1;
		}
		else
		{
			boost = 0;
		}
		steer = Input.GetAxis("Horizontal");

		base.Update();
		slipVelo = relativeVelocity.x;
	}
}
