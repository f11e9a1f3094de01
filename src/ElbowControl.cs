/*
 * Turns an elbow rigidbody in step with the shared Moto2.balance value on each physics step, and
 * switches to a fixed twist once GUISettingss reports a crash. Start climbs the hierarchy to find
 * the head and rider-animation components. Only in the "Game" level, it also adds a HandControl to
 * the matching hand child and initialises it.
 */
using UnityEngine;

[System.Serializable]
public class ElbowControl : MonoBehaviour {
	
	public float	elbowTorque;
	private float 	rightLeft;
	private Rigidbody myRigidbody;
	private Transform myTransform;
	
	private bool isInGame;
	private HandControl tempControl;
	private PilotHead pilotHead;
	private RiderAnimControl raiderAnim;
	private bool isLeft;

	// Use this for initialization
	public virtual void Start() {
		myRigidbody = rigidbody;
		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
		//RightElbow or LeftElbow?
		isLeft = gameObject.name.Contains("IZQ");
		Transform tmpParent = transform;
		// Walks up the parents until it reaches an object named "HOMBROS". The head is that
		// object's "CABEZA" child, and the RiderAnimControl sits three parents above it.
		while ((tmpParent.gameObject.name != "HOMBROS"))
			tmpParent = tmpParent.parent;
		if (tmpParent != null)
		{
			pilotHead = tmpParent.Find("CABEZA").gameObject.GetComponent(typeof(PilotHead)) as PilotHead;
			raiderAnim = tmpParent.parent.parent.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		}
		tmpParent = null;
		if (isInGame)
			if (gameObject.name.IndexOf("DER") != -1) {
				tempControl = transform.Find("MANO DER").gameObject.AddComponent(typeof(HandControl)) as HandControl;
				tempControl.InitScript();
			} else if (gameObject.name.IndexOf("IZQ") != -1) {
				tempControl = transform.Find("MANO IZQ").gameObject.AddComponent(typeof(HandControl)) as HandControl;
				tempControl.InitScript();
			}
	}
	
	public virtual void FixedUpdate() {
		
		// A kinematic body or a paralysed pilot gets no torque and no layer change, whether or not
		// the pilot has crashed.
		if (myRigidbody.isKinematic || PilotHead.isParalized)
		return;
		
		if (GUISettingss.isPilotCrashed)
		{
			if (gameObject.layer != 11) {
				gameObject.layer = 11;
				if (gameObject.name.IndexOf("DER") != -1) transform.Find("MANO DER").gameObject.layer = 11;
				else if (gameObject.name.IndexOf("IZQ") != -1) transform.Find("MANO IZQ").gameObject.layer = 11;
			}
			// The two elbows twist in opposite directions about their own up axis. A name
			// containing "IZQ" gets -100 and any other name gets +100.
			myRigidbody.AddTorque(myTransform.up * (isLeft ? -100 : 100));
		}
		else
		{
			if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay) return;
			rightLeft = Moto2.balance;
			// Balance is negated and scaled by elbowTorque about world Z. For example, balance 0.5
			// with elbowTorque 10 gives a torque of (0, 0, -5).
			myRigidbody.AddTorque(Vector3.forward * rightLeft * -elbowTorque);
		}
	}
}
