/*
 * Base for player-controlled cows; when destroyed, it clears the player's cow link only if that
 * link still points here.
 */
using UnityEngine;

namespace BugAcademy
{
	public abstract class PlayableCow : MyMonoBehaviour
	{
		public DynamicObject dynamicObject;
		[HideInInspector]
		public PlayerPlayableCow player;

		public abstract void UpdateControls(Player.Controls controls);

		private void OnDestroy()
		{
			if (player != null)
			{
				if (player.cow == this)
				{
					player.cow = null;
				}
			}
		}
	}
}
