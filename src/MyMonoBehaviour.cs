using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Base of the game's behaviours. It declares no Unity messages, so every subclass declares its
	/// own Awake, Start or Update with the access it needs.
	/// </summary>
	public class MyMonoBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Destroys every child object at once; DestroyImmediate lets editor tools such as the
		/// randomizers run this outside play mode, where Destroy would be deferred.
		/// </summary>
		public void RemoveChildren()
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
		}
	}
}
