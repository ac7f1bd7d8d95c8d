/*
 * Gives every vertex of each listed mesh the same second UV coordinate. The value comes from
 * uv2List when it has entries, otherwise from a point inside uv2Range, and it is applied at Awake
 * by default. Reset uses the first list entry or the rectangle's minimum corner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
		public class UVRandomizer : Randomizer
		{
				public List<MeshFilter> meshFilters;

				public List<Vector2> uv2List;

				public Rect uv2Range;

				public bool randomizeAtAwake = true;

				private void Awake()
				{
						if (randomizeAtAwake)
						{
								Randomize();
						}
				}

				public override void Randomize()
				{
						if (uv2List.Count > 0)
						{
								SetUVs(uv2List[Random.Range(0, uv2List.Count)]);
						}
						else
						{
								SetUVs(new Vector2(Random.Range(uv2Range.xMin, uv2Range.xMax), Random.Range(uv2Range.yMin, uv2Range.yMax)));
						}
				}

				public override void ResetRandomize()
				{
						if (uv2List.Count > 0)
						{
								SetUVs(uv2List[0]);
						}
						else
						{
								SetUVs(new Vector2(uv2Range.xMin, uv2Range.yMin));
						}
				}

				void SetUVs(Vector2 uv)
				{
						foreach (MeshFilter mf in meshFilters)
						{
								// Each call copies the shared mesh and gives the filter the copy,
								// so other users of the shared mesh keep their UVs.
								Mesh instanceMesh = Object.Instantiate(mf.sharedMesh);
								// The uv2 array needs one entry per vertex, so its length follows
								// the vertex count.
								Vector2[] newUVs = new Vector2[instanceMesh.vertices.Length];
								for (int i = 0; i < newUVs.Length; i++)
								{
										newUVs[i] = uv;
								}
								instanceMesh.uv2 = newUVs;
								mf.mesh = instanceMesh;
						}
				}
		}
}
