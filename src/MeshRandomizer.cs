/*
 * Picks one variant index and applies it across several parallel lists at once: mesh, collider
 * mesh, material and which game object is active. Each list is indexed modulo its own length, so
 * lists of different sizes stay in step. Randomize draws the index from 0..998 and ResetRandomize
 * uses 0. A connected randomizer receives the same index so linked objects choose matching
 * variants, and sphere or box colliders can be rebuilt afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
		public class MeshRandomizer : Randomizer
		{
				[Header("Meshes")]
				public MeshFilter meshFilter;

				public MeshCollider meshCollider;

				public List<Mesh> meshes;

				public List<Mesh> meshesColliders;

				[Header("Materials")]
				public MeshRenderer meshRenderer;

				public List<Material> materials;

				[Header("Game Objects")]
				public List<GameObject> gameObjects;

				[Header("Colliders")]
				public bool addSphereCollider;

				public bool addBoxCollider;

				[Header("Connected")]
				public MeshRandomizer connectedMeshRandomizer;

				public override void Randomize()
				{
						this.Set(UnityEngine.Random.Range(0, 999));
				}

				public override void ResetRandomize()
				{
						this.Set(0);
				}

				/// <summary>
				/// E.g. r = 7 with 3 meshes picks mesh 1, and with 2 materials picks material 1.
				/// </summary>
				private void Set(int r)
				{
						if (this.meshes.Count > 0)
						{
								if (this.meshFilter != null)
								{
										this.meshFilter.mesh = this.meshes[r % this.meshes.Count];
								}
								if (this.meshCollider)
								{
										// Uses the dedicated collider meshes when any are listed,
										// otherwise the visual mesh at the same index.
										this.meshCollider.sharedMesh = ((this.meshesColliders.Count <= 0) ? this.meshes[r % this.meshes.Count] : this.meshesColliders[r % this.meshesColliders.Count]);
								}
						}
						if (this.materials.Count > 0 && this.meshRenderer != null)
						{
								this.meshRenderer.material = this.materials[r % this.materials.Count];
						}
						if (this.gameObjects.Count > 0)
						{
								for (int i = 0; i < this.gameObjects.Count; i++)
								{
										if (this.gameObjects[i] != null)
										{
												this.gameObjects[i].SetActive(i == r % this.gameObjects.Count);
										}
								}
						}
						if (this.addSphereCollider)
						{
								SphereCollider sphereCollider = base.GetComponent<SphereCollider>();
								if (sphereCollider != null)
								{
										// Removing the old collider immediately rather than at end
										// of frame leaves only the newly added sphere collider.
										UnityEngine.Object.DestroyImmediate(sphereCollider);
								}
								base.gameObject.AddComponent<SphereCollider>();
						}
						if (this.addBoxCollider)
						{
								BoxCollider boxCollider = base.GetComponent<BoxCollider>();
								if (boxCollider != null)
								{
										// Same immediate removal as for the sphere collider, so
										// only one box collider remains.
										UnityEngine.Object.DestroyImmediate(boxCollider);
								}
								base.gameObject.AddComponent<BoxCollider>();
						}
						if (this.connectedMeshRandomizer != null)
						{
								// The connected randomizer runs its own full Set with the same
								// index, including its own connection.
								this.connectedMeshRandomizer.Set(r);
						}
				}
		}
}
