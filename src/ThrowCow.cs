using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Makes a playable cow the player's: when the main bug of a PlayerPlayableCow touches the
	/// cow while that player drives none, the player takes it over until the cow is gone.
	/// </summary>
	public class ThrowCow : MyMonoBehaviour
	{
		public PlayableCow cow;

		public PlayerPlayableCow player
		{
			get
			{
				return cow != null ? cow.player : null;
			}
		}

		private void Awake()
		{
			if (cow == null)
			{
				cow = GetComponentInParent<PlayableCow>();
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			Take(collision.gameObject);
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!other.isTrigger)
			{
				Take(other.gameObject);
			}
		}

		private void Take(GameObject other)
		{
			if (cow == null || cow.player != null || cow.dynamicObject == null || cow.dynamicObject.isDestroyed)
			{
				return;
			}
			Bug bug = other.GetComponentInParent<Bug>();
			if (bug != null && bug.IsMainBug())
			{
				PlayerPlayableCow playerPlayableCow = bug.player as PlayerPlayableCow;
				if (playerPlayableCow != null && (playerPlayableCow.cow == null || playerPlayableCow.cow.dynamicObject.isDestroyed))
				{
					playerPlayableCow.cow = cow;
				}
			}
		}
	}
}
