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
			return Vector3.zero;
		}
	}

	public Vector3 SwordHandPosition
	{
		get
		{
			return Vector3.zero;
		}
	}

	public Vector3 SwordTipPosition
	{
		get
		{
			return Vector3.zero;
		}
	}

	public GameObject SwordObject
	{
		get
		{
			return null;
		}
	}

	public float AttackFactor
	{
		get
		{
			return 0f;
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
			return false;
		}
	}

	public Material BladeMaterial
	{
		get
		{
			return null;
		}
	}

	public void ManualStart(Level level, int index, Settings settings, IVibrator vibrator, Sword swordPrefabOverride, Material bladeMaterial, Helmet helmetPrefab)
	{
		this.level = level;
		this.index = index;
		this.settings = settings;
		this.vibrator = vibrator;
		if (swordPrefabOverride)
		{
			this.EquipSword(swordPrefabOverride, bladeMaterial);
		}
		if (helmetPrefab)
		{
			this.EquipHelmet(helmetPrefab);
		}
	}

	public void EquipSword(Sword newSwordPrefab, Material newBladeMaterial)
	{
		this.swordPrefab = newSwordPrefab;
		if (!newSwordPrefab)
		{
			this.swordPrefab = this.defaultSwordPrefab;
		}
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
		this.hp.main = 0f;
	}

	public static Player GetOwner(Rigidbody rigidbody)
	{
		return rigidbody.GetComponentInParent<Player>();
	}

	public void GetBodyPartViewPositions(List<Vector3> pointsOut, float radius)
	{
		this.GetBodyPartViewPositions(this.man.Head, pointsOut, radius);
	}

	public void ManualFixedUpdate(float deltaTime, Vector3 opponentCenter)
	{
	}

	public void ManualUpdate(float deltaTime)
	{
	}

	public void OnStartPlay(Vector3 startPoint)
	{
		this.playable = true;
		base.transform.position = startPoint;
	}

	public void MoveSword(Vector3 p)
	{
		this.swordControlOffset = this.swordControlOffset.Lerp(p, Time.deltaTime * 20f);
	}

	public void ReleaseSword()
	{
	}

	public void OnSwordHit(Collision collision)
	{
	}

	public void OnSwordStay(Collision collision)
	{
	}

	public bool OnDamage(Rigidbody rigidbody, float attackFactor)
	{
		return false;
	}

	private void GetBodyPartViewPositions(Rigidbody rigidbody, List<Vector3> pointsOut, float radius)
	{
		Vector3 position = rigidbody.position;
		pointsOut.Add(position);
	}

	private void Cut(Rigidbody rigidbody)
	{
	}

	private void EquipHelmet(Helmet prefab)
	{
		Helmet helmet = this.helmet;
		if (helmet)
		{
			helmet.gameObject.SetActive(false);
		}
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

	private Player.Hp hp;

	private IVibrator vibrator;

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

		public float attack;

		public float velocitySmoothingForSe;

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
