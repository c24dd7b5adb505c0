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

	public void ReleaseSword()
	{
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
}
