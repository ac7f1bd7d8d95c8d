using System.Collections.Generic;

namespace BugAcademy
{
	/// <summary>
	/// Shows one of its hat models and hides the others. A placer on a bug wears the hat the
	/// player has chosen (HatsManager); one on a pedestal shows the hat it is given.
	/// </summary>
	public class HatPlacer : MyMonoBehaviour
	{
		public List<Hat> hats;

		private void Start()
		{
			if (GetComponentInParent<Bug>() != null)
			{
				ChangeHat(HatsManager.instance.hatId);
			}
		}

		public void ChangeHat(Hat.HatId hatId)
		{
			foreach (Hat hat in hats)
			{
				if (hat != null)
				{
					hat.gameObject.SetActive(hat.hatId == hatId && hatId != Hat.HatId.None);
				}
			}
		}
	}
}
