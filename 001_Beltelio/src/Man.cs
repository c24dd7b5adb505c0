/*
 * Drives a jointed figure built from child rigidbodies that carries at most one sword in a
 * dedicated hand. ManualStart must run first: it stores the player, starts the hand, collects
 * every child rigidbody and turns off collisions between their colliders, then equips a sword when
 * both prefab and material are given. EquipSword relies on the rigidbody array that ManualStart
 * fills, and ManualUpdate only forwards the frame step to the hand. The sword-tip queries keep
 * working after ReleaseSword because the tip's offset in the hand's frame is saved at release.
 */
using System;
using UnityEngine;

public class Man : MonoBehaviour
{
	public Man.BodyParts Parts
	{
		get
		{
			return this.parts;
		}
	}

	public bool HasSword
	{
		get
		{
			return this.sword != null;
		}
	}

	public bool Dead { get; private set; }

	public Vector3 SwordHandPosition
	{
		get
		{
			return this.swordHand.transform.position;
		}
	}

	public Rigidbody SwordHandRigidbody
	{
		get
		{
			return this.swordHand.Rigidbody;
		}
	}

	public GameObject SwordObject
	{
		get
		{
			if (this.sword == null)
			{
				return null;
			}
			return this.sword.gameObject;
		}
	}

	public Vector3 GetSwordTipPosition()
	{
		if (this.sword != null)
		{
			return this.sword.BladeTip.position;
		}
		// With no sword held, the tip is rebuilt from the hand-local offset saved by ReleaseSword;
		// before any release that offset is the zero vector, so the result is simply the hand
		// position.
		return this.swordHand.Rigidbody.position + this.swordHand.Rigidbody.rotation * this.handToSwordTipLocal;
	}

	public Vector3 ConvertWorldPointToSwordHandLocalOffset(Vector3 worldPoint)
	{
		// Undoes the hand's pose: subtracts its position, then rotates by the inverse rotation,
		// giving an offset that moves with the hand.
		return Quaternion.Inverse(this.swordHand.Rigidbody.rotation) * (worldPoint - this.swordHand.Rigidbody.position);
	}

	public Vector3 ConvertSwordHandLocalOffsetToWorldPoint(Vector3 localOffset)
	{
		// Inverse of the conversion above, so converting a point there and back returns the same
		// point.
		return this.swordHand.Rigidbody.position + this.swordHand.Rigidbody.rotation * localOffset;
	}

	public void ManualStart(Player player, Sword swordPrefab, Material bladeMaterial)
	{
		this.player = player;
		this.swordHand.ManualStart(player);
		this.rigidbodies = base.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigidbody in this.rigidbodies)
		{
			Collider collider = rigidbody.GetComponent<Collider>();
			// Pairs each collider with every collider in the array, itself included, so each pair
			// is passed to IgnoreCollision twice; rigidbodies without a Collider are skipped.
			for (int j = 0; j < this.rigidbodies.Length; j++)
			{
				Collider otherCollider = this.rigidbodies[j].GetComponent<Collider>();
				if (collider != null && otherCollider != null)
				{
					Physics.IgnoreCollision(collider, otherCollider);
				}
			}
		}
		if (swordPrefab != null && bladeMaterial != null)
		{
			this.EquipSword(swordPrefab, bladeMaterial);
		}
	}

	public void ManualUpdate(float deltaTime)
	{
		this.swordHand.ManualUpdate(deltaTime);
	}

	public Vector3 CalcUpperBodyMassCenter()
	{
		// Weighted average of nine part positions; the weights 5+1.25+1.25+1.75+1.75+0.5+0.5+9+15
		// sum to 36. The chest alone carries 15/36 ≈ 0.42 of the result, and the legs and feet are
		// left out.
		return (this.parts.Head.position * 5f + this.parts.LeftForearm.position * 1.25f + this.parts.RightForearm.position * 1.25f + this.parts.LeftUpperArm.position * 1.75f + this.parts.RightUpperArm.position * 1.75f + this.parts.LeftHand.position * 0.5f + this.parts.RightHand.position * 0.5f + this.parts.Pelvis.position * 9f + this.parts.Chest.position * 15f) / 36f;
	}

	public void EquipSword(Sword swordPrefab, Material bladeMaterial)
	{
		// A second call while a sword is held leaves the first sword in place and creates nothing.
		if (this.HasSword)
		{
			return;
		}
		this.sword = UnityEngine.Object.Instantiate<Sword>(swordPrefab);
		this.sword.SetBladeMaterial(bladeMaterial);
		// The grip point lies halfway between the new blade tip and the hand, and both SetSword
		// and Grab receive this same point.
		Vector3 point = (this.sword.BladeTip.position + this.swordHand.Rigidbody.position) * 0.5f;
		this.swordHand.SetSword(this.sword, true, point);
		this.sword.Grab(this.swordHand, true, point);
		Physics.IgnoreCollision(this.swordHand.Collider, this.sword.Collider);
		// Only non-kinematic parts that have a collider are excluded from the sword's collisions;
		// kinematic parts can still be hit by the blade.
		for (int j = 0; j < this.rigidbodies.Length; j++)
		{
			if (!this.rigidbodies[j].isKinematic && this.rigidbodies[j].GetComponent<Collider>() != null)
			{
				Physics.IgnoreCollision(this.sword.Collider, this.rigidbodies[j].GetComponent<Collider>());
			}
		}
	}

	public void OnCutHead()
	{
		this.Dead = true;
		this.headCutEffect.Play();
	}

	public void ReleaseSword()
	{
		// Needs a held sword, because it reads the blade tip. The offset must be taken before the
		// field is cleared so that GetSwordTipPosition can still report a tip later.
		this.handToSwordTipLocal = this.ConvertWorldPointToSwordHandLocalOffset(this.sword.BladeTip.position);
		this.swordHand.SetSword(null, false, Vector3.zero);
		this.sword = null;
	}

	[SerializeField]
	private ParticleSystem headCutEffect;

	[SerializeField]
	private SwordHand swordHand;

	[SerializeField]
	private Man.BodyParts parts;

	private Player player;

	private Sword sword;

	/// <summary>
	/// Blade tip in the hand's local frame, written only by ReleaseSword.
	/// </summary>
	private Vector3 handToSwordTipLocal;

	/// <summary>
	/// Filled in ManualStart and reused by EquipSword.
	/// </summary>
	private Rigidbody[] rigidbodies;

	[Serializable]
	public class BodyParts
	{
		public Rigidbody Head
		{
			get
			{
				return this.head;
			}
		}

		public Rigidbody LeftForearm
		{
			get
			{
				return this.leftForearm;
			}
		}

		public Rigidbody RightForearm
		{
			get
			{
				return this.rightForearm;
			}
		}

		public Rigidbody LeftUpperArm
		{
			get
			{
				return this.leftUpperArm;
			}
		}

		public Rigidbody RightUpperArm
		{
			get
			{
				return this.rightUpperArm;
			}
		}

		public Rigidbody LeftHand
		{
			get
			{
				return this.leftHand;
			}
		}

		public Rigidbody RightHand
		{
			get
			{
				return this.rightHand;
			}
		}

		public Rigidbody Pelvis
		{
			get
			{
				return this.pelvis;
			}
		}

		public Rigidbody Chest
		{
			get
			{
				return this.chest;
			}
		}

		public Rigidbody LeftFoot
		{
			get
			{
				return this.leftFoot;
			}
		}

		public Rigidbody RightFoot
		{
			get
			{
				return this.rightFoot;
			}
		}

		public Rigidbody LeftLeg
		{
			get
			{
				return this.leftLeg;
			}
		}

		public Rigidbody RightLeg
		{
			get
			{
				return this.rightLeg;
			}
		}

		[SerializeField]
		private Rigidbody head;

		[SerializeField]
		private Rigidbody leftForearm;

		[SerializeField]
		private Rigidbody rightForearm;

		[SerializeField]
		private Rigidbody leftUpperArm;

		[SerializeField]
		private Rigidbody rightUpperArm;

		[SerializeField]
		private Rigidbody leftHand;

		[SerializeField]
		private Rigidbody rightHand;

		[SerializeField]
		private Rigidbody pelvis;

		[SerializeField]
		private Rigidbody chest;

		[SerializeField]
		private Rigidbody leftFoot;

		[SerializeField]
		private Rigidbody rightFoot;

		[SerializeField]
		private Rigidbody leftLeg;

		[SerializeField]
		private Rigidbody rightLeg;
	}
}
