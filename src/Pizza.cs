/*
 * Holds a pizza's parts; setting taken hides its off-screen marker and sets its grab object's
 * ignoreActivator flag.
 */
using UnityEngine;

namespace BugAcademy
{
	public class Pizza : MyMonoBehaviour
	{
		public Rigidbody rigidbody;
		public GrabObject grabObject;
		public OffScreenTarget offScreenTarget;
		public DynamicObject dynamicObject;
		private bool _taken;

		public bool taken
		{
			get
			{
				return _taken;
			}
			set
			{
				_taken = value;
				offScreenTarget.enabled = !_taken;
				grabObject.ignoreActivator = _taken;
			}
		}
	}
}
