using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	/**
	 * This component indicates that the object can move around the level as its own entity.
	 * The mainRigidbody is the root of the object, the other Rigidbodies are it's children.
	 * If the body is not a child of this DynamicObject, you need to add it to allRigidbodies.
	 * */
	public class DynamicObject : MyMonoBehaviour
	{
		/// <summary>
		/// Values are grouped by thousands per category, with related variants numbered within the
		/// block, so new members should keep to their block.
		/// </summary>
		public enum Type
		{
			AnyType = -1,
			None = 0,
			Bug = 1000,
			Animal = 2000,
			AnimalCow = 2001,
			AnimalCowCube = 2002,
			Tree = 3000,
			Pipe = 4000,
			ItemFridge = 5000,
			ItemWashingMachine = 5001,
			ItemTvFlat = 5002,
			ItemTvCrt = 5003,
			ItemHiFi = 5004,
			ItemJewel = 5005,
			ItemRocket = 5006,
			ItemFakeJewel = 5007,
			ItemPizza = 5008,
			ItemMushroom = 5009,
			Balloon = 5010,
			Spoon = 5011,
			Pumpkin = 5012,
			Tomato = 5013,
			Salt = 5014,
			Character = 6000,
		}

		public bool isDestroyed
		{
			get;
			private set;
		}

		[Header("Dynamic Object")]
		public Rigidbody mainRigidbody;
		public Rigidbody[] allRigidbodies;
		public GameObject destructionPrefab;
		public ParticleSystem destructionParticles;
		public AudioActiveObject destructionAudio;
		public Type type;

		/// <summary>
		/// An empty or null include list accepts everything and an empty or null exclude list
		/// rejects nothing. A null object is tested as Type.None.
		/// </summary>
		public static bool IsType(DynamicObject dynObj, List<Type> include, List<Type> exclude)
		{
			return (include == null || include.Count == 0 || include.Contains(dynObj == null ? Type.None : dynObj.type)) &&
				   (exclude == null || exclude.Count == 0 || !exclude.Contains(dynObj == null ? Type.None : dynObj.type));
		}

		protected virtual void Awake()
		{
			if (mainRigidbody == null)
			{
				mainRigidbody = GetComponent<Rigidbody>();
			}

			// An unassigned array is stored empty, so a null or empty one is filled from the
			// children.
			if (allRigidbodies == null || allRigidbodies.Length == 0)
			{
				allRigidbodies = GetComponentsInChildren<Rigidbody>();
			}
		}

		protected virtual void Update()
		{
		}

		protected virtual void FixedUpdate()
		{

		}

		/// <summary>
		/// Particles are moved to the parent first so they outlive the destroyed object.
		/// isDestroyed is set because Unity only removes the object at the end of the frame.
		/// </summary>
		public virtual void Destroy()
		{
			if (destructionPrefab != null)
			{
				Instantiate(destructionPrefab, mainRigidbody.transform.position, Quaternion.identity);
			}
			if (destructionParticles != null)
			{
				destructionParticles.transform.SetParent(transform.parent);
				destructionParticles.transform.position = mainRigidbody.transform.position;
				destructionParticles.Play();
			}
			if (destructionAudio != null)
			{
				destructionAudio.Play(1f, 1f, mainRigidbody.transform);
			}
			Destroy(gameObject);
			isDestroyed = true;
		}

		/// <summary>
		/// Shifts every body by the same offset as the main body, so their relative layout is kept.
		/// Example: main at (1,0,0) moved to (4,0,0) moves each body by +3 on x.
		/// </summary>
		public void Move(Vector3 position)
		{
			var offset = position - mainRigidbody.transform.position;
			foreach (var rb in allRigidbodies)
			{
				rb.transform.position += offset;
			}
		}

		public void AddForce(Vector3 force, ForceMode forceMode)
		{
			foreach (var rb in allRigidbodies)
			{
				rb.AddForce(force, forceMode);
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode forceMode)
		{
			for (int i = 0; i < allRigidbodies.Length; ++i)
			{
				allRigidbodies[i].AddForceAtPosition(force, position, forceMode);
			}
		}
	}
}
