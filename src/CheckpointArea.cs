using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Race checkpoint: reports when the player's main bug enters it.
	/// </summary>
	public class CheckpointArea : Area
	{
		public delegate void CheckpointAreaDelegate(CheckpointArea checkpointArea);

		public CheckpointAreaDelegate onEnter;

		private void OnTriggerEnter(Collider other)
		{
			if (!other.isTrigger && onEnter != null)
			{
				Bug bug = other.GetComponentInParent<Bug>();
				if (bug != null && bug.IsMainBug())
				{
					onEnter(this);
				}
			}
		}
	}
}
