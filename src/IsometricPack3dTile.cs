/*
 * Editor-side material picker: when inspector values change, OnValidate assigns
 * materials[selectedMaterialIndex] to the renderer, skipping indices at or past the list's end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class IsometricPack3dTile : MonoBehaviour
	{
		public List<Material> materials;
		public int selectedMaterialIndex;

		public MeshRenderer meshRenderer;

		private void OnValidate()
		{
			if (meshRenderer != null && materials != null && selectedMaterialIndex < materials.Count)
			{
				meshRenderer.material = materials[selectedMaterialIndex];
			}
		}
	}
}
