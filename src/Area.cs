using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Base of the trigger volumes: the colliders on its object only report what enters them.
	/// </summary>
	public class Area : MyMonoBehaviour
	{
		protected virtual void Awake()
		{
			foreach (Collider areaCollider in GetComponents<Collider>())
			{
				areaCollider.isTrigger = true;
			}
		}
	}
}
