// The bike prefabs of the Game scene: "Moto" (bike + rider rig) and "Moto_Static" (the crashed bike).
// The bike faces +x; units as in the game (a track step is 40). Layers: 9 bike, 13 rider while riding.
using System;
using UnityEngine;

public static partial class Scenes
{
	// LevelControl.bikes: index pilot + bike * 4 (riders Jason, Ryan, Zoe, Kate; bikes Trials, Enduro)
	static GameObject[] Bikes(Transform firework)
	{
		// One crashed-bike prefab is made first and handed to all eight riding-bike prefabs, so
		// every rider's RiderAnimControl points at the same one.
		GameObject staticBike = Engine.Prefab(StaticBike);
		GameObject[] bikes = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			// pilot and bike are declared inside the loop body, so each lambda captures its own
			// pair rather than the last value of i; i = 5 gives pilot 1 and bike 1.
			int pilot = i % 4, bike = i / 4;
			bikes[i] = Engine.Prefab(() => Bike(pilot, bike, staticBike, firework));
		}
		return bikes;
	}

	/// <summary>
	/// Builds one riding bike: a root rigidbody of mass 100, the TRIAL body whose wheels hinge to
	/// that root, the rider rig tied on by five breakable joints, and a Moto2 wired to all of them.
	/// </summary>
	static GameObject Bike(int pilot, int bike, GameObject staticBike, Transform firework)
	{
		GameObject moto = Obj("Moto");
		moto.layer = 9;
		Rigidbody body = moto.AddComponent<Rigidbody>();
		body.mass = 100;
		moto.AddComponent<AudioSource>();
		// The bike's box, 50 by 15 by 10, sits on a child 20 above the root; the wheels carry
		// their own mesh colliders.
		Solid("Colliders", moto, new Vector3(0, 20, 0), new Vector3(50, 15, 10));
		// CenterOfMass is only an empty marker; its transform reaches Moto2 as centerOfMass.
		GameObject centre = Obj("CenterOfMass", moto, 0, 10, 0);

		// TRIAL: the bike body, its sounds and paint, the wheels, fork and swing arm
		GameObject trial = Obj("TRIAL", moto, 0, 0, 0);
		MotoSound sound = trial.AddComponent<MotoSound>();
		EngineSounds(sound);
		trial.AddComponent<AudioSource>().clip = Clip("EngineIdle", 2f);
		// bike 0 takes TrialsPaint0 to TrialsPaint4, and any other index takes the five
		// EnduroPaint materials.
		trial.AddComponent<StyleControl>().styles = Mats(bike == 0 ? "TrialsPaint" : "EnduroPaint", 5);
		Vis("Chasis", trial, 0, 25, 0);
		Vis("Glass", trial, 22, 45, 0);
		ParticleEmitter smoke = Emitter("Smoke", trial, -25, 18);
		// Both wheels hinge to the root rigidbody, not to TRIAL or to the bars that parent them.
		GameObject rear = Wheel("RearWheel", trial, -25, 12, body);
		rear.AddComponent<BackWheel>();
		Dust(rear);
		Flat("FlatTrasera", rear);
		GameObject bars = Obj("Manubrio", trial, 20, 50, 0);
		// The bars at (20, 50) plus the local (5, -38) put the front wheel at (25, 12), level with
		// the rear wheel at (-25, 12) and 50 from it.
		GameObject front = Wheel("FrontWheel", bars, 5, -38, body);
		front.AddComponent<FrontWheel>();
		Flat("FlatDelantera", front);
		// The fork gets both this mesh and the wheel body, which sit at the same spot but are
		// separate objects.
		GameObject frontMesh = Vis("FrontWheelMesh", bars, 5, -38, 0);
		ForkFront fork = Vis("Horquilla", bars, 5, -20, 0).AddComponent<ForkFront>();
		fork.frontWheel = front.transform;
		fork.visualwheel = frontMesh.transform;
		fork.xratio = 0.3f;
		fork.compSound = Clip("ForkComp", 0.3f);
		fork.decompSound = Clip("ForkDecomp", 0.3f);
		ForkRear swing = Vis("Basculante", trial, -10, 14, 0).AddComponent<ForkRear>();
		swing.backWheel = rear.transform;
		swing.compSound = Clip("SwingComp", 0.3f);
		swing.decompSound = Clip("SwingDecomp", 0.3f);

		// Every path given to Find below must match the names that Rider and Part use; a renamed
		// limb makes Find return null and the .rigidbody access throw.
		GameObject rider = Rider(moto, pilot, staticBike);
		Rigidbody hip = rider.transform.Find("CADERA").rigidbody;

		// the rider's bonds to the bike: hands, feet and hip
		foreach (string part in new string[] { "CADERA/TORSO/HOMBROS/BRAZO DER/ANTEBRAZO DER/MANO DER", "CADERA/TORSO/HOMBROS/BRAZO IZQ/ANTEBRAZO IZQ/MANO IZQ",
			"CADERA/MUSLO DER/PIERNA DER/TOBILLO DER/PIE DER", "CADERA/MUSLO IZQ/PIERNA IZQ/TOBILLO IZQ/PIE IZQ", "CADERA" })
		{
			// Each bond is its own ConfigurableJoint on the root; one pushed past 20000 force or
			// torque breaks alone, freeing just that hand, foot or the hip.
			ConfigurableJoint bond = moto.AddComponent<ConfigurableJoint>();
			bond.connectedBody = rider.transform.Find(part).rigidbody;
			bond.breakForce = 20000;
			bond.breakTorque = 20000;
		}

		Moto2 drive = moto.AddComponent<Moto2>();
		drive.rearWheel = rear.rigidbody;
		drive.frontWheel = front.rigidbody;
		drive.raider = hip;
		drive.centerOfMass = centre.transform;
		drive.riderCenterOfMass = rider.transform.Find("CADERA/RiderCenterOfMass");
		drive.smokeEmmiter = smoke;
		drive.counterTorque = 1000;
		drive.expFactor = 1;
		drive.buttonImg = Tex("buttonImg", 180, 180);
		drive.buttonUp = Tex("buttonUp", 180, 180);
		drive.buttonDown = Tex("buttonDown", 180, 180);
		drive.buttonLeft = Tex("buttonLeft", 180, 180);
		drive.buttonRight = Tex("buttonRight", 180, 180);
		drive.holeImg = Tex("holeImg", 180, 360);
		drive.holeHorzImg = Tex("holeHorzImg", 360, 180);
		drive.stickImg = Tex("stickImg", 90, 90);
		drive.iconReverse = Tex("iconReverse", 90, 90);
		drive.iconForward = Tex("iconForward", 90, 90);
		drive.iconLeanback = Tex("iconLeanback", 90, 90);
		drive.iconLeanfront = Tex("iconLeanfront", 90, 90);
		drive.sndStartBike = Clip("StartBike", 2f);
		drive.sndRunningBike = Clip("RunningBike", 2f);
		drive.sndFadeBike = Clip("FadeBike", 2f);
		drive.fireworks = new Transform[] { firework };
		drive.skinempty = Skin("skinempty");
		return moto;
	}

	/// <summary>
	/// Builds the ragdoll under the bike: hip, torso and head, then for each side an arm, forearm,
	/// hand, thigh, shin and foot, each a Part jointed to the one it hangs from.
	/// </summary>
	static GameObject Rider(GameObject moto, int pilot, GameObject staticBike)
	{
		GameObject rider = Obj("Rider", moto, 0, 0, 0);
		// Obj copies a parent's layer, so the plain markers made under the rider, such as HOMBROS,
		// TOBILLO and DEDOS, also land on layer 13.
		rider.layer = 13;
		Animation hands = rider.AddComponent<Animation>();
		foreach (string clip in new string[] { "HandMale", "HandFem" })
		{
			AnimationClip c = new AnimationClip();
			c.name = clip;
			c.length = 1;
			hands.AddClip(c, clip);
		}
		StyleControlPilot outfit = rider.AddComponent<StyleControlPilot>();
		// pilot 2 gives RiderSuit2-0 to RiderSuit2-3 and RiderHelmet2-0 to RiderHelmet2-3.
		outfit.styles1 = Mats("RiderSuit" + pilot + "-", 4);
		outfit.styles2 = Mats("RiderHelmet" + pilot + "-", 4);

		// The hip has no joint of its own; it hangs on the bike only through the last bond made in
		// Bike.
		GameObject hip = Part("CADERA", rider, -5, 38, 0, null, 20);
		Collide(hip, rider);
		Obj("RiderCenterOfMass", hip, 0, 0, 0);
		GameObject torso = Part("TORSO", hip, 3, 14, 0, hip, 15);
		Collide(torso, rider);
		// HOMBROS has no body, so the head and both arms joint straight to the torso even though
		// HOMBROS parents them.
		GameObject shoulders = Obj("HOMBROS", torso, 3, 12, 0);
		GameObject head = Part("CABEZA", shoulders, 2, 10, 0, torso, 5);
		head.GetComponent<Renderer>().sharedMaterials = new Material[] { outfit.styles1[0], outfit.styles2[0] };
		head.AddComponent<PilotHead>();
		head.AddComponent<AudioSource>();
		RiderSound voice = head.AddComponent<RiderSound>();
		// Pilots 0 and 1 get PainMale0 to PainMale2, and pilots 2 and 3 get the three PainFemale
		// clips.
		voice.painSounds = Clips(pilot < 2 ? "PainMale" : "PainFemale", 3, 1f);
		voice.boneSoundClip = Clip("BoneCrack", 0.5f);
		voice.coughSound = Clip("Cough", 1f);
		Collide(head, rider);

		RiderAnimControl crash = rider.AddComponent<RiderAnimControl>();
		crash.animationSpeed = 1;
		crash.staticBike = staticBike;
		crash.head = head.GetComponent<CharacterJoint>();
		crash.torso = torso.GetComponent<CharacterJoint>();
		foreach (string side in new string[] { "DER", "IZQ" })
		{
			float z = side == "DER" ? 5 : -5;
			GameObject arm = Part("BRAZO " + side, shoulders, 4, -2, z, torso, 3);
			arm.AddComponent<ShoulderControl>().shoulderTorque = 2000;
			// Only the hip, torso, head, upper arms and thighs get a PilotCollision; forearms,
			// hands, shins and feet do not.
			Collide(arm, rider);
			GameObject forearm = Part("ANTEBRAZO " + side, arm, 7, -4, 0, arm, 2);
			forearm.AddComponent<ElbowControl>().elbowTorque = 2000;
			GameObject hand = Part("MANO " + side, forearm, 8, -4, 0, forearm, 1);
			Obj("DEDOS " + side, hand, 3, 0, 0);
			GameObject thigh = Part("MUSLO " + side, hip, 0, -2, z, hip, 6);
			thigh.AddComponent<HipControl>().hipTorque = 3000;
			Collide(thigh, rider);
			GameObject knee = Part("PIERNA " + side, thigh, 10, -8, 0, thigh, 4);
			knee.AddComponent<KneeControl>().kneeTorque = 2000;
			GameObject ankle = Obj("TOBILLO " + side, knee, -3, -10, 0);
			// The foot hangs under the bodiless ankle but joints to the shin.
			Part("PIE " + side, ankle, 2, -2, 0, knee, 1);
			if (side == "DER")
			{
				crash.rightHand = hand.transform;
				crash.rightArm = arm.GetComponent<CharacterJoint>();
				crash.rightElbow = forearm.GetComponent<CharacterJoint>();
				crash.rightHip = thigh.GetComponent<CharacterJoint>();
				crash.rightKnee = knee.GetComponent<CharacterJoint>();
			}
			else
			{
				crash.leftHand = hand.transform;
				crash.leftArm = arm.GetComponent<CharacterJoint>();
				crash.leftElbow = forearm.GetComponent<CharacterJoint>();
				crash.leftHip = thigh.GetComponent<CharacterJoint>();
				crash.leftKnee = knee.GetComponent<CharacterJoint>();
			}
		}
		return rider;
	}

	// a rider limb: a body, a small collider, a joint to the limb it hangs on
	static GameObject Part(string name, GameObject parent, float x, float y, float z, GameObject joinedTo, float mass)
	{
		GameObject part = Vis(name, parent, x, y, z);
		part.layer = 13;
		part.AddComponent<BoxCollider>().size = new Vector3(6, 6, 6);
		part.AddComponent<Rigidbody>().mass = mass;
		// Every joinedTo passed in is itself a Part and so has a rigidbody; without one,
		// connectedBody would be null and Unity would joint the part to the world.
		if (joinedTo != null) part.AddComponent<CharacterJoint>().connectedBody = joinedTo.rigidbody;
		return part;
	}

	// rider parts whose hits crash the rider
	static void Collide(GameObject part, GameObject rider)
	{
		PilotCollision hit = part.AddComponent<PilotCollision>();
		hit.root = rider;
		hit.maxMommentum = 3000;
	}

	static GameObject Wheel(string name, GameObject parent, float x, float y, Rigidbody bike)
	{
		GameObject wheel = Vis(name, parent, x, y, 0);
		wheel.AddComponent<Rigidbody>().mass = 10;
		// The collider is the 24-unit Cube mesh; the hinge's local z axis turns the wheel in the
		// x–y plane the bike moves in.
		wheel.AddComponent<MeshCollider>().sharedMesh = Cube(24);
		HingeJoint axle = wheel.AddComponent<HingeJoint>();
		axle.connectedBody = bike;
		axle.axis = Vector3.forward;
		return wheel;
	}

	// the rear wheel's dirt and dust, its rolling and skid sounds
	static void Dust(GameObject wheel)
	{
		ParticleControl dirt = wheel.AddComponent<ParticleControl>();
		dirt.bikeParticleEmitter = Emitter("DirtParticles", wheel, 0, -10);
		dirt.dustEmitter = Emitter("DirtDust", wheel, 0, -10);
		dirt.wheelSound = Clip("WheelRoll", 1f);
		dirt.flatWheelSound = Clip("FlatWheel", 1f);
		dirt.dirtskidSound = Clip("DirtSkid", 1f);
		dirt.roadskidSound = Clip("RoadSkid", 1f);
		wheel.AddComponent<AudioSource>();
	}

	static ParticleEmitter Emitter(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y, 0);
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleAnimator>();
		go.AddComponent<ParticleRenderer>().sharedMaterial = Mat(name);
		return emitter;
	}

	// the flat-tyre look of a wheel, hidden until a puncture
	static void Flat(string name, GameObject wheel)
	{
		GameObject tire = Vis(name, wheel, 0, 0, 0);
		tire.GetComponent<Renderer>().enabled = false;
		tire.AddComponent<FlatTireControl>();
	}

	/// <summary>
	/// Shared by the riding bike, on TRIAL, and by the crashed bike, on its root.
	/// </summary>
	static void EngineSounds(MotoSound sound)
	{
		sound.sndIdleExplodBike = Clip("IdleExplod", 0.5f);
		sound.crashedSound = Clip("Crashed", 1f);
		sound.fadeSound = Clip("Fade", 1.5f);
		sound.kickSound = Clip("Kick", 1f);
	}

	// RiderAnimControl.staticBike: the bike left lying after a crash
	static GameObject StaticBike()
	{
		// Unlike Bike, nothing here is jointed: the rear wheel gets a rigidbody but no hinge, and
		// the front wheel gets only a collider.
		GameObject moto = Obj("Moto_Static");
		moto.layer = 9;
		moto.AddComponent<Rigidbody>().mass = 100;
		moto.AddComponent<BoxCollider>().size = new Vector3(70, 30, 10);
		moto.AddComponent<AudioSource>().clip = Clip("EngineIdle", 2f);
		MotoSound sound = moto.AddComponent<MotoSound>();
		EngineSounds(sound);
		sound.isCrashedBike = true;
		GameObject trial = Obj("TRIAL", moto, 0, 0, 0);
		trial.AddComponent<StyleControl>().styles = Mats("CrashedPaint", 5);
		Vis("Chasis", trial, 0, 25, 0);
		Emitter("Smoke", trial, -25, 18);
		GameObject rear = Vis("RearWheel", trial, -25, 12, 0);
		rear.AddComponent<Rigidbody>().mass = 10;
		rear.AddComponent<MeshCollider>().sharedMesh = Cube(24);
		Dust(rear);
		Vis("FrontWheel", trial, 25, 12, 0).AddComponent<MeshCollider>().sharedMesh = Cube(24);
		return moto;
	}
}
