/*
 * Drives one sword-fighting character: it wraps a Man ragdoll, keeps hit points per body part,
 * holds the sword and helmet, and turns blade contacts into damage. ManualStart must run first,
 * because every other method reads the level, settings, vibrator, Hp and PID controller it stores.
 * After that the owner calls ManualUpdate and ManualFixedUpdate each frame, and MoveSword shifts
 * the offset that the fixed update uses to push the sword hand. Sword collisions come back through
 * OnSwordHit and OnSwordStay into Strike, which finds the struck Player and calls its OnDamage.
 * Strike then reports hits to the Level.
 */
using System;
using System.Collections.Generic;
using Beltelio;
using Beltelio.HyperCasual;
using UnityEngine;

public class Player : MonoBehaviour
{
	public Vector3 CenterPosition
	{
		get
		{
			return this.man.CalcUpperBodyMassCenter();
		}
	}

	public Vector3 SwordHandPosition
	{
		get
		{
			return this.man.SwordHandPosition;
		}
	}

	public Vector3 SwordTipPosition
	{
		get
		{
			return this.man.GetSwordTipPosition();
		}
	}

	public GameObject SwordObject
	{
		get
		{
			return this.man.SwordObject;
		}
	}

	public float AttackFactor
	{
		get
		{
			return this.settings.attack;
		}
	}

	public bool ToRight
	{
		get
		{
			return false;
		}
	}

	public bool Playable
	{
		get
		{
			return this.playable;
		}
	}

	public bool Dead
	{
		get
		{
			return this.man.Dead;
		}
	}

	public float MainHp
	{
		get
		{
			return this.hp.main;
		}
	}

	public bool HasSword
	{
		get
		{
			return this.man.HasSword;
		}
	}

	public Material BladeMaterial
	{
		get
		{
			return this.bladeMaterial;
		}
	}

	public void ManualStart(Level level, int index, Settings settings, IVibrator vibrator, Sword swordPrefabOverride, Material bladeMaterial, Helmet helmetPrefab)
	{
		this.level = level;
		this.index = index;
		this.settings = settings;
		this.vibrator = vibrator;
		// Hp is created before EquipSword runs, because EquipSword fills every field of it from
		// the settings.
		this.hp = new Player.Hp();
		this.swordPositionController = new PidController3(settings.swordPositionPidSettings);
		this.man.ManualStart(this, null, null);
		// The offset is taken once Man has started and before any sword is equipped, so the fixed
		// update at first holds the hand where it began relative to the player.
		this.swordControlOffset = this.man.SwordHandPosition - base.transform.position;
		// Without an override the default sword is equipped.
		this.EquipSword(swordPrefabOverride, bladeMaterial);
		if (helmetPrefab)
		{
			this.EquipHelmet(helmetPrefab);
		}
	}

	/// <summary>
	/// Equipping always refills all HP from the settings, so changing swords also heals fully. Both
	/// sides of each limb start from the same setting.
	/// </summary>
	public void EquipSword(Sword newSwordPrefab, Material newBladeMaterial)
	{
		this.swordPrefab = newSwordPrefab;
		// A null or destroyed prefab falls back to defaultSwordPrefab.
		if (!newSwordPrefab)
		{
			this.swordPrefab = this.defaultSwordPrefab;
		}
		this.bladeMaterial = newBladeMaterial;
		if (this.man.HasSword)
		{
			GameObject oldSword = this.man.SwordObject;
			// The old sword is released before it is destroyed, so Man drops it and its tip
			// transform goes back under the sword.
			this.ReleaseSword();
			UnityEngine.Object.Destroy(oldSword);
		}
		this.man.EquipSword(this.swordPrefab, newBladeMaterial);
		this.man.SwordObject.GetComponent<Sword>().ManualStart(newBladeMaterial, this);
		this.hp.main = this.settings.hp.main;
		this.hp.head = this.settings.hp.head;
		this.hp.leftUpperArm = this.settings.hp.upperArm;
		this.hp.rightUpperArm = this.settings.hp.upperArm;
		this.hp.leftForearm = this.settings.hp.forearm;
		this.hp.rightForearm = this.settings.hp.forearm;
		this.hp.leftHand = this.settings.hp.hand;
		this.hp.rightHand = this.settings.hp.hand;
		this.hp.leftLeg = this.settings.hp.leg;
		this.hp.rightLeg = this.settings.hp.leg;
		this.hp.leftFoot = this.settings.hp.foot;
		this.hp.rightFoot = this.settings.hp.foot;
	}

	public void DebugKill()
	{
		// Main HP of zero counts as dead in ManualFixedUpdate, ManualUpdate, OnDamage and Strike,
		// even while Man is not dead.
		this.hp.main = 0f;
	}

	public static Player GetOwner(Rigidbody rigidbody)
	{
		// Searches the rigidbody's object and its parents, and returns null when no Player is
		// found. Strike only calls it with a non-null rigidbody.
		return rigidbody.GetComponentInParent<Player>();
	}

	public void GetBodyPartViewPositions(List<Vector3> pointsOut, float radius)
	{
		// Appends exactly one point, the head's position, and does not clear pointsOut first.
		this.GetBodyPartViewPositions(this.man.Parts.Head, pointsOut, radius);
	}

	/// <summary>
	/// While playing, a PID force drives the sword hand towards the player's position plus the sword
	/// control offset.
	/// </summary>
	public void ManualFixedUpdate(float deltaTime, Vector3 opponentCenter)
	{
		// Before play starts, or after death, no force is applied and the hand is left to the
		// ragdoll.
		if (!this.playable || this.Dead || this.hp.main <= 0f)
		{
			return;
		}
		this.swordPositionGoal = base.transform.position + this.swordControlOffset;
		Rigidbody hand = this.man.SwordHandRigidbody;
		// The PID gets the error from the hand to the goal, and its output is used as a force. For
		// example, with the transform at (0,1,0) and an offset of (0.3,0.5,0.2), the goal is
		// (0.3,1.5,0.2).
		hand.AddForce(this.swordPositionController.Update(this.swordPositionGoal - hand.position, deltaTime));
	}

	/// <summary>
	/// A fallen player lets go of the sword.
	/// </summary>
	public void ManualUpdate(float deltaTime)
	{
		this.man.ManualUpdate(deltaTime);
		if (this.Dead || this.hp.main <= 0f)
		{
			this.deadTimer += deltaTime;
			// This runs every frame after death, but ReleaseSword returns at once when there is no
			// sword, so only the first call does anything.
			this.ReleaseSword();
		}
	}

	public void OnStartPlay(Vector3 startPoint)
	{
		// playable gates both the sword PID and Strike, so no damage is dealt before this call.
		this.playable = true;
		base.transform.position = startPoint;
	}

	public void MoveSword(Vector3 p)
	{
		// p is an offset from the player, not a world point. The offset moves toward p by a factor
		// of Time.deltaTime × 20, which is about 0.33 per call at 60 fps.
		this.swordControlOffset = this.swordControlOffset.Lerp(p, Time.deltaTime * 20f);
	}

	public void ReleaseSword()
	{
		if (!this.man.HasSword)
		{
			return;
		}
		// The Sword component is looked up while Man still holds the sword object.
		Sword sword = this.man.SwordObject.GetComponent<Sword>();
		this.man.ReleaseSword();
		sword.Grab(null, false, Vector3.zero);
		sword.OnRelease();
	}

	/// <summary>
	/// This player's blade touched something: another player's body part takes the attack.
	/// </summary>
	public void OnSwordHit(Collision collision)
	{
		this.Strike(collision, this.AttackFactor, true);
	}

	/// <summary>
	/// A blade kept in a body goes on cutting, at the attack per second.
	/// </summary>
	public void OnSwordStay(Collision collision)
	{
		this.Strike(collision, this.AttackFactor * Time.fixedDeltaTime, false);
	}

	/// <summary>
	/// The part and the main HP lose the attack; the head is cut when its HP runs out. Returns whether
	/// the damage was lethal.
	/// </summary>
	public bool OnDamage(Rigidbody rigidbody, float attackFactor)
	{
		if (this.Dead || this.hp.main <= 0f)
		{
			return false;
		}
		// Each hit lowers at most one part. The sword hand's rigidbody counts as the right hand,
		// and an unknown rigidbody lowers only main HP. For example, with main HP at 100, a 30 hit
		// on the left foot leaves main at 70, gives a weak vibration and returns false.
		Man.BodyParts parts = this.man.Parts;
		if (rigidbody == parts.Head)
		{
			this.hp.head -= attackFactor;
			// Of all the part HPs, only the head's has an effect here: at zero or below the head
			// is cut.
			if (this.hp.head <= 0f)
			{
				this.Cut(rigidbody);
			}
		}
		else if (rigidbody == parts.RightHand || rigidbody == this.man.SwordHandRigidbody) this.hp.rightHand -= attackFactor;
		else if (rigidbody == parts.LeftHand) this.hp.leftHand -= attackFactor;
		else if (rigidbody == parts.RightForearm) this.hp.rightForearm -= attackFactor;
		else if (rigidbody == parts.LeftForearm) this.hp.leftForearm -= attackFactor;
		else if (rigidbody == parts.RightUpperArm) this.hp.rightUpperArm -= attackFactor;
		else if (rigidbody == parts.LeftUpperArm) this.hp.leftUpperArm -= attackFactor;
		else if (rigidbody == parts.RightLeg) this.hp.rightLeg -= attackFactor;
		else if (rigidbody == parts.LeftLeg) this.hp.leftLeg -= attackFactor;
		else if (rigidbody == parts.RightFoot) this.hp.rightFoot -= attackFactor;
		else if (rigidbody == parts.LeftFoot) this.hp.leftFoot -= attackFactor;
		this.hp.main -= attackFactor;
		bool lethal = this.Dead || this.hp.main <= 0f;
		if (lethal)
		{
			this.vibrator.VibrateStrong();
		}
		else
		{
			this.vibrator.VibrateWeak();
		}
		return lethal;
	}

	private void Strike(Collision collision, float attack, bool hit)
	{
		Player victim = collision.rigidbody ? Player.GetOwner(collision.rigidbody) : null;
		// The victim's owner comes from the contacted rigidbody. Self-hits, victims that are
		// already dead and blade-on-blade contacts deal nothing.
		if (!this.playable || victim == null || victim == this || victim.Dead || victim.MainHp <= 0f || Sword.IsBladeContact(collision))
		{
			return;
		}
		bool lethal = victim.OnDamage(collision.rigidbody, attack);
		// Entry hits are always reported. Stay contacts are reported only when they kill, so Level
		// is not told about every physics step.
		if (hit || lethal)
		{
			this.level.OnHit(collision.contacts[0].point, lethal);
		}
	}

	private void GetBodyPartViewPositions(Rigidbody rigidbody, List<Vector3> pointsOut, float radius)
	{
		Vector3 position = rigidbody.position;
		pointsOut.Add(position);
	}

	private void Cut(Rigidbody rigidbody)
	{
		if (rigidbody == this.man.Parts.Head)
		{
			// Making the head non-kinematic lets physics move it once Man handles the cut.
			rigidbody.isKinematic = false;
			this.man.OnCutHead();
		}
	}

	private void EquipHelmet(Helmet prefab)
	{
		// The previous helmet is hidden, not destroyed.
		if (this.helmet)
		{
			this.helmet.gameObject.SetActive(false);
		}
		// The helmet is parented to the head, so it moves with the head and falls with it when
		// cut.
		this.helmet = UnityEngine.Object.Instantiate<Helmet>(prefab, this.man.Parts.Head.transform);
	}

	[SerializeField]
	private bool playable;

	[SerializeField]
	private Man man;

	[SerializeField]
	private Sword defaultSwordPrefab;

	private PidController3 leftLegPositionController;

	private PidController3 rightLegPositionController;

	private PidController3 pelvisPositionController;

	private PidControllerRotation pelvisRotationController;

	private PidController3 swordPositionController;

	private PidControllerRotation swordRotationController;

	private PidControllerRotation headController;

	private PidControllerRotation leftFootRotationController;

	private PidControllerRotation rightFootRotationController;

	private Vector3 rearFootBasePosition;

	private float frontFootZ;

	private float legOffsetY;

	private Vector3 swordPositionGoal;

	private bool swordControlStarted;

	private Level level;

	private int index;

	private float deadTimer;

	private Settings settings;

	/// <summary>
	/// Current HP, lowered by OnDamage and refilled by EquipSword.
	/// </summary>
	private Player.Hp hp;

	private IVibrator vibrator;

	/// <summary>
	/// Offset from the player's position to the sword hand's goal. ManualStart sets it and
	/// MoveSword changes it.
	/// </summary>
	private Vector3 swordControlOffset;

	private Helmet helmet;

	private Material bladeMaterial;

	private Sword swordPrefab;

	private class Hp
	{
		public float main;

		public float head;

		public float rightHand;

		public float leftHand;

		public float rightForearm;

		public float leftForearm;

		public float rightUpperArm;

		public float leftUpperArm;

		public float rightLeg;

		public float leftLeg;

		public float rightFoot;

		public float leftFoot;
	}

	[Serializable]
	public class Settings
	{
		public float pelvisPositionY;

		public float pelvisPositionYSowrdFactor;

		public float pelvisForwardY;

		public float defaultStride;

		public float frontStrideFactor;

		public float rearStrideFactor;

		public float dyingSpeed;

		/// <summary>
		/// Damage for each blade entry. OnSwordStay scales it by fixedDeltaTime, so while the blade
		/// stays it acts per second.
		/// </summary>
		public float attack;

		public float velocitySmoothingForSe;

		/// <summary>
		/// Starting HP. Each value other than main and head applies to both the left and right
		/// part.
		/// </summary>
		public Player.Settings.Hp hp;

		public PidSettings swordPositionPidSettings;

		public PidSettings swordRotationPidSettings;

		public PidSettings legPositionPidSettings;

		public PidSettings pelvisPositionPidSettings;

		public PidSettings pelvisRotationPidSettings;

		public PidSettings headPidSettings;

		public PidSettings footRotationPidSettings;

		[Serializable]
		public class Hp
		{
			public float main;

			public float head;

			public float upperArm;

			public float forearm;

			public float hand;

			public float leg;

			public float foot;
		}
	}
}
