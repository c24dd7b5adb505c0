/*
 * A physical blade that follows the hand holding it through its tip transform and draws a trail
 * through SwordTrajectory. It forwards its collisions to its owning Player. The static helpers
 * decide whether a contact involves an owned blade and whether it counts for the trail.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
	public Vector3 TipPosition
	{
		get
		{
			return this.tipTransform.position;
		}
	}

	public Transform BladeTip
	{
		get
		{
			return this.tipTransform;
		}
	}

	public Collider Collider
	{
		get
		{
			return base.GetComponentInChildren<Collider>();
		}
	}

	/// <summary>
	/// Grabbed, the sword goes beside the hand and its tip transform into the hand, and ManualUpdate
	/// brings the sword to it; let go, the tip transform comes back to the sword.
	/// </summary>
	public void Grab(SwordHand hand, bool grab, Vector3 grabPoint)
	{
		// ManualUpdate and OnRelease read this field, so they depend on Grab having run at least
		// once.
		this.rigidbody = base.GetComponent<Rigidbody>();
		if (grab)
		{
			base.transform.SetParent(hand.transform.parent, true);
		}
		// When releasing, hand is never dereferenced, which is why Player passes null.
		this.tipTransform.SetParent(grab ? hand.transform : base.transform, true);
	}

	public void ManualStart(Material bladeMaterial, Player owner)
	{
		this.owner = owner;
		this.SetBladeMaterial(bladeMaterial);
		this.trajectory.ManualStart(bladeMaterial, this.tipTransform, this.bladeRootTransform);
	}

	public void SetBladeMaterial(Material bladeMaterial)
	{
		foreach (Renderer renderer in this.bladeRenderers)
		{
			renderer.sharedMaterial = bladeMaterial;
		}
	}

	public void ManualUpdate(float deltaTime)
	{
		// While grabbed, the tip transform is a child of the hand, so copying its pose makes the
		// body follow the hand.
		this.rigidbody.position = this.tipTransform.position;
		this.rigidbody.rotation = this.tipTransform.rotation;
		// The trail slides toward a local x of 0.5 after release and 0 before, at 10 units per
		// second. The full move takes 0.05 s.
		this.trajectory.transform.SetLocalPositionX(this.trajectory.transform.localPosition.x.MoveTowards(this.released ? 0.5f : 0f, deltaTime * 10f));
		this.trajectory.ManualUpdate(deltaTime, this.tipTransform, this.bladeRootTransform);
	}

	public void OnRelease()
	{
		this.bladeRootTransform.gameObject.SetActive(true);
		this.released = true;
		// Once non-kinematic, the dropped sword falls under physics instead of being posed by
		// ManualUpdate.
		this.rigidbody.isKinematic = false;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.owner != null)
		{
			this.owner.OnSwordHit(collision);
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (Sword.IsDamageContact(collision, this.owner))
		{
			Vector3 point = collision.contacts[0].point;
			// The contact point is put into this sword's local space and then mapped through the
			// other body's transform.
			this.trajectory.xAxisHit.position = collision.rigidbody.transform.TransformPoint(this.rigidbody.transform.InverseTransformPoint(point));
			this.trajectory.zAxisHit.position = point;
		}
		if (this.owner != null)
		{
			this.owner.OnSwordStay(collision);
		}
	}

	public static bool IsDamageContact(Collision collision, Player owner)
	{
		// True only for another owner's blade. It is then true if that owner is dead, has no HP or
		// holds no sword. Otherwise the result depends on the struck rigidbody: without a Player,
		// the contact normal must be more than 60° from up; with one, that Player must be this
		// owner.
		if (Sword.IsBladeContact(collision) && Sword.GetSword(collision.collider).owner != owner)
		{
			if (Sword.GetSword(collision.collider).owner != null && Sword.GetSword(collision.collider).owner.Dead)
			{
				return true;
			}
			else
			{
				if (Sword.GetSword(collision.collider).owner != null && Sword.GetSword(collision.collider).owner.MainHp <= 0f)
				{
					return true;
				}
				else
				{
					if (Sword.GetSword(collision.collider).owner != null && !Sword.GetSword(collision.collider).owner.HasSword)
					{
						return true;
					}
					else
					{
						return ((!(Player.GetOwner(collision.rigidbody) != null)) ? (Vector3.Dot(collision.contacts[0].normal, Vector3.up) < 0.5f) : (Player.GetOwner(collision.rigidbody) == owner));
					}
				}
			}
		}
		else
		{
			return false;
		}
	}

	public static bool IsBladeContact(Collision collision)
	{
		// Counts only swords that ManualStart gave an owner.
		return collision.rigidbody && Sword.GetSword(collision.collider) && Sword.GetSword(collision.collider).owner != null;
	}

	public static Sword GetSword(Collider collider)
	{
		// The collider's own Rigidbody is checked first, then the parents. Returns null if neither
		// has a Sword.
		Rigidbody rigidbody = collider.GetComponent<Rigidbody>();
		if (rigidbody)
		{
			return rigidbody.GetComponent<Sword>();
		}
		return collider.GetComponentInParent<Sword>();
	}

	[SerializeField]
	private Transform tipTransform;

	[SerializeField]
	private Renderer[] bladeRenderers;

	[SerializeField]
	private Transform bladeRootTransform;

	[SerializeField]
	private SwordTrajectory trajectory;

	private Rigidbody rigidbody;

	private Player owner;

	private bool released;
}
