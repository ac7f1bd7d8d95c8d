using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// One beam of a laser detector: reports every bug whose body enters it.
	/// </summary>
	public class BugDetectArea : Area
	{
		public delegate void BugDetectAreaDelegate(BugDetectArea bugDetectArea, Bug bug);

		public BugDetectAreaDelegate onDetected;
		[HideInInspector]
		public float disabledTimeStamp = float.NegativeInfinity;

		private void OnTriggerEnter(Collider other)
		{
			if (!other.isTrigger && onDetected != null)
			{
				Bug bug = other.GetComponentInParent<Bug>();
				if (bug != null)
				{
					onDetected(this, bug);
				}
			}
		}
	}
}
