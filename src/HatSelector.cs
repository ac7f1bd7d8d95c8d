/*
 * Shows a hat pedestal that unlocks once the player's total stars reach starsRequired. While it is
 * locked, the hidden pillar and the star sign are shown in place of the pillar container, and
 * pressing the button leaves the current hat unchanged. SetupPillars is a separate public step: it
 * rebuilds the container from pillarPrefabs, passes hatId to the spawned HatPlacer and writes the
 * star count on the sign.
 */
using UnityEngine;
using TMPro;
using Rewired.UI.ControlMapper;

namespace BugAcademy
{
	public class HatSelector : MyMonoBehaviour
	{
		[System.Serializable]
		public class PillarPair
		{
			public PillarId pillarId;
			public GameObject prefab;
		}

		public enum PillarId
		{
			Fly,
			Firefly,
			Mosquito,
			Bee,
			Random
		}

		[Header("Components")]
		public PillarPair[] pillarPrefabs;
		public GameObject pillarContainer;
		public GameObject pillarHidden;
		public GameObject sign;
		public ButtonActivator button;

		[Header("Parameters")]
		public Hat.HatId hatId;
		public int starsRequired;
		public PillarId pillarId;

		private void Awake()
		{
			button.onActivate = OnButtonActivate;

			EventManager.instance.StartListening(EventManager.EventId.GameProgressChanged, OnGameProgressChanged);

			// Applies the current locked state now instead of waiting for the next progress event.
			OnGameProgressChanged();
		}

		private void OnDestroy()
		{
			EventManager.instance.StopListening(EventManager.EventId.GameProgressChanged, OnGameProgressChanged);
		}

		private void OnButtonActivate(bool activate)
		{
			if (activate && IsUnlocked())
			{
				HatsManager.instance.hatId = hatId;
			}
		}

		private void OnGameProgressChanged()
		{
			bool unlocked = IsUnlocked();

			pillarContainer.SetActive(unlocked);
			pillarHidden.SetActive(!unlocked);
			sign.SetActive(!unlocked);
		}

		public void SetupPillars()
		{
			// DestroyImmediate removes the child at once, so childCount drops on each pass. A
			// deferred Destroy would leave the count unchanged, and this loop would never end.
			while (pillarContainer.transform.childCount > 0)
			{
				DestroyImmediate(pillarContainer.transform.GetChild(0).gameObject);
			}

			// Range with ints excludes its upper bound, so Random picks one of the four insect
			// pillars before it and never Random itself.
			PillarId pillarIdToSpawn = (pillarId == PillarId.Random) ? (PillarId)Random.Range(0, (int)PillarId.Random) : pillarId;

			foreach (PillarPair pillarPair in pillarPrefabs)
			{
				if (pillarPair.pillarId == pillarIdToSpawn)
				{
					GameObject pillar = Instantiate(pillarPair.prefab, pillarContainer.transform);
					pillar.transform.localPosition = Vector3.zero;
					break;
				}
			}

			// The old children are already gone, so this finds the HatPlacer inside the new
			// pillar, if there is one. When no prefab matched, no pillar was spawned and this step
			// is skipped.
			HatPlacer hatPlacer = pillarContainer.GetComponentInChildren<HatPlacer>();
			if (hatPlacer != null)
			{
				hatPlacer.ChangeHat(hatId);
			}

			TMP_Text signText = sign.GetComponentInChildren<TMP_Text>();
			if (signText != null)
			{
				signText.text = starsRequired.ToString();
			}
		}

		private bool IsUnlocked()
		{
			return GameProgress.Instance.stars >= starsRequired;
		}
	}
}
