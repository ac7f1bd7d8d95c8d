/*
 * Replaces this object's children with at most one random prefab instance. Randomize first calls
 * the base RemoveChildren, then, if a draw falls below chance, spawns a prefab at the local origin
 * with unit scale and an optional random local rotation. ResetRandomize only calls RemoveChildren.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
		public class PrefabRandomizer : Randomizer
		{
				public List<GameObject> prefabs;

				public float chance = 1f;

				public bool linearRotation;

				public Vector3Int linearRotationMin;

				public Vector3Int linearRotationMax;

				public override void Randomize()
				{
						base.RemoveChildren();
						// A chance of 0 never spawns, since the draw is never below 0.
						if (this.prefabs.Count > 0 && UnityEngine.Random.Range(0f, 1f) < this.chance)
						{
								GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.prefabs[UnityEngine.Random.Range(0, this.prefabs.Count)]);
								// The parent is set after instantiation, so the following local
								// position and scale are relative to this transform.
								instance.transform.parent = base.transform;
								instance.transform.localPosition = Vector3.zero;
								instance.transform.localScale = Vector3.one;
								if (this.linearRotation)
								{
										instance.transform.localEulerAngles = Helper.RandomVector(this.linearRotationMin, this.linearRotationMax);
								}
						}
				}

				public override void ResetRandomize()
				{
						base.RemoveChildren();
				}
		}
}
