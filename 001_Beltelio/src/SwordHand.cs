/*
 * Tracks which sword this hand holds and forwards per-frame updates to it. ReleaseSword clears
 * only the flag and keeps the reference, so a released sword still gets ManualUpdate and its trail
 * keeps moving.
 */
using UnityEngine;

public class SwordHand : MonoBehaviour
{
	public bool HasSword
	{
		get
		{
			return this.hasSword;
		}
	}

	public Rigidbody Rigidbody
	{
		get
		{
			return this.rigidbody;
		}
	}

	public Collider Collider
	{
		get
		{
			return this.rigidbody.GetComponent<Collider>();
		}
	}

	public void SetSword(Sword sword, bool hasSword, Vector3 grabPoint)
	{
		this.sword = sword;
		this.hasSword = hasSword;
	}

	public void ManualUpdate(float deltaTime)
	{
		if (this.sword != null)
		{
			this.sword.ManualUpdate(deltaTime);
		}
	}

	public void ReleaseSword()
	{
		// The sword reference stays set.
		this.hasSword = false;
	}

	public void ManualStart(Player player)
	{
		this.player = player;
	}

	private void OnCollisionEnter(Collision collision)
	{
	}

	private void OnCollisionStay(Collision collision)
	{
	}

	[SerializeField]
	private Rigidbody rigidbody;

	private Player player;

	private bool hasSword;

	private Sword sword;
}
