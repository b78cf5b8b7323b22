/*
 * The player's car: keyboard or gamepad axes become boost and steer, a steering wheel model turns
 * with the input, and an arrow points at the next checkpoint. Touching the checkpoint currently
 * targeted moves the target on, wrapping after the last one.
 */
using UnityEngine;

public class CarPlayer : CarEngine{

    public SmoothLookAt arrow;
	public Texture2D gaz, tormoz;
	private Vector3[] checkPoints;
    public int ccp = 0;
	public Transform wheel;
public GUIStyle style;

	// Use this for initialization
	public override void Start () {
		
		checkPoints = GameController.CheckPoints;
        // GameController.CheckPoints has to be filled, and must hold at least one point, before
        // this Start runs.
        arrow.target = checkPoints[ccp];

		base.Start();
		
		SoundPlayer.PlaySound("start kart", false);
	}
	
	// Update is called once per frame
	public override void Update () {
		
        boost = Input.GetAxis("Vertical");
        steer = Input.GetAxis("Horizontal");
		
		var lea = wheel.localEulerAngles;
        // The steering wheel model turns twice as far as the road wheels.
        lea.z = steer * maximumTurn * 2;
		wheel.localEulerAngles = lea;
		base.Update();
	}
	
	void OnGUI()
	{
	}
    
	void OnTriggerEnter(Collider col)
    {
        if (col.tag == "CheckPoint")
        {
            // A trigger counts only when it lies within 1 unit of the current target, so
            // checkpoints have to be passed in order.
            if (Vector3.Distance(col.transform.position, checkPoints[ccp]) < 1)
            {
                if (ccp + 1 < checkPoints.Length)
                {
                    ccp++;
                }
                else 
                {
                    ccp = 0;
                }
                
                arrow.target = checkPoints[ccp];
            }
        }
    }
}
