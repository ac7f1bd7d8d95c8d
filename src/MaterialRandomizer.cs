/*
 * Sets a renderer's material to a random list entry, or back to the first entry on reset; both do
 * nothing when the renderer is missing or the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
		public class MaterialRandomizer : Randomizer
		{
				public MeshRenderer meshRenderer;

				public List<Material> materials;

				public override void Randomize()
				{
						if (meshRenderer != null && materials.Count > 0)
						{
								meshRenderer.material = materials[Random.Range(0, materials.Count)];
						}
				}

				public override void ResetRandomize()
				{
						if (meshRenderer != null && materials.Count > 0)
						{
								meshRenderer.material = materials[0];
						}
				}
		}
}
