/*
 * Keeps exactly one listed object active: a random one on Randomize (also at Start when
 * randomizeOnStart is set), or the first one on ResetRandomize.
 */
using UnityEngine;

namespace BugAcademy
{
		public class EnableRandomizer : Randomizer
		{
				public GameObject[] objects;

				public bool randomizeOnStart;

				void Start()
				{
						if (randomizeOnStart)
						{
								Randomize();
						}
				}

				public override void Randomize()
				{
						// The int overload excludes the upper bound, so the index is always a
						// valid position in the array.
						int selectedIndex = Random.Range(0, objects.Length);
						for (int i = 0; i < objects.Length; i++)
						{
								objects[i].SetActive(i == selectedIndex);
						}
				}

				public override void ResetRandomize()
				{
						for (int i = 0; i < objects.Length; i++)
						{
								objects[i].SetActive(i == 0);
						}
				}
		}
}
