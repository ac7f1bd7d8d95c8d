/*
 * Marks an object for Magnet to pull; its rigidbody receives the force.
 */
using UnityEngine;

namespace BugAcademy
{
	public class MagnetPull : MyMonoBehaviour
	{
		public Rigidbody rigidbody;
	}
}
