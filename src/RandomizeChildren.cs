/*
 * Scatters this object's children. Randomize keeps this object active with probability
 * enabledSelf, then draws a fraction p between enabledChildrenMin and enabledChildrenMax. Each
 * child stays active with chance p, and each active child gets a random local position, rotation
 * and scale within the min and max vectors.
 */
using UnityEngine;

namespace BugAcademy
{
		public class RandomizeChildren : MonoBehaviour
		{
				public Vector3 positionMin = Vector3.zero;

				public Vector3 positionMax = Vector3.zero;

				public Vector3 rotationMin = Vector3.zero;

				public Vector3 rotationMax = Vector3.zero;

				public Vector3 scaleMin = Vector3.one;

				public Vector3 scaleMax = Vector3.one;

				public float enabledChildrenMin = 0.5f;

				public float enabledChildrenMax = 1f;

				public float enabledSelf = 1f;

				public void Randomize()
				{
						base.gameObject.SetActive(Random.Range(0f, 1f) < this.enabledSelf);
						// When this object ends up inactive, the children keep their previous
						// state and transforms.
						if (base.gameObject.activeSelf)
						{
								// E.g. p = 0.7 with 10 children leaves about 7 active on average;
								// with the default ranges they all sit at the origin with unit
								// scale.
								float p = Random.Range(this.enabledChildrenMin, this.enabledChildrenMax);
								for (int i = 0; i < base.transform.childCount; i++)
								{
										Transform child = base.transform.GetChild(i);
										child.gameObject.SetActive(Random.Range(0f, 1f) < p);
										if (child.gameObject.activeSelf)
										{
												child.transform.localPosition = Helper.RandomVector(this.positionMin, this.positionMax);
												child.transform.localEulerAngles = Helper.RandomVector(this.rotationMin, this.rotationMax);
												child.transform.localScale = Helper.RandomVector(this.scaleMin, this.scaleMax);
										}
								}
						}
				}
		}
}
