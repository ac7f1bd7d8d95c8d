/*
 * Fills a jar with preplaced display objects: the children of objectsContainer are hidden at start
 * and shown one per destroyActivator callback, with mass rising for each object.
 */
using UnityEngine;

namespace BugAcademy
{
	public class Jar : MyMonoBehaviour
	{
		public Rigidbody rigidbody;
		public DestroyActivator destroyActivator;
		public Transform objectsContainer;

		public float baseMass;
		public float massPerObject;

		private GameObject[] objectsInside;
		private int objectsInsideCount;

		private void Awake()
		{
			objectsInside = new GameObject[objectsContainer.childCount];
			for (int i = 0; i < objectsContainer.childCount; i++)
			{
				objectsInside[i] = objectsContainer.GetChild(i).gameObject;
			}

			destroyActivator.onDestroyed = OnDestroyActivator;

			objectsInsideCount = 0;
			ShowObjectsInside();
		}

		private void OnDestroyActivator(DynamicObject dynamicObject)
		{
			objectsInsideCount++;

			ShowObjectsInside();
		}

		private void ShowObjectsInside()
		{
			for (int i = 0; i < objectsInside.Length; i++)
			{
				objectsInside[i].SetActive(i < objectsInsideCount);
			}

			if (rigidbody != null)
			{
				rigidbody.mass = baseMass + massPerObject * objectsInsideCount;
			}

			// The activator is switched off once every slot is shown. With 3 slots, baseMass 1 and
			// massPerObject 0.5, the third catch gives mass 2.5 and turns the activator off.
			destroyActivator.enabled = objectsInsideCount < objectsInside.Length;
		}
	}
}
