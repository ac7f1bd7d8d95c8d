/*
 * At Awake, activates one random listed object and deactivates the rest; an empty list leaves
 * everything as it is.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
		public class RandomObject : MyMonoBehaviour
		{
				public List<GameObject> objects;

				private void Awake()
				{
						if (objects.Count > 0)
						{
								int selectedIndex = Random.Range(0, objects.Count);
								for (int i = 0; i < objects.Count; i++)
								{
										objects[i].SetActive(i == selectedIndex);
								}
						}
				}
		}
}
