/*
 * Holds only inspector-set references and values, with no behavior of its own. The fields are
 * grouped by shared prefixes such as createPrefabsAbove_, replace and roundPositions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class LevelUtilities : MyMonoBehaviour
	{
		public GameObject blocksColliders;
		public Vector3Int blocksUpVector = new Vector3Int(0, 1, 0);
		public GameObject levelObject;
		public GameObject rebuildCollidersCollider;

		public List<GameObject> randomizePrefabs;

		public List<GameObject> topBlocks;
		public List<GameObject> middleBlocks;

		public List<GameObject> replaceFrom;
		public List<GameObject> replaceTo;
		public Vector3 replaceRotate;

		public GameObject revertObject;

		public GameObject createPrefabsAbove_layer;
		public List<GameObject> createPrefabsAbove_aboveObjects;
		public List<GameObject> createPrefabsAbove_prefabs;
		public float createPrefabsAbove_chance;
		
		public GameObject roundPositionsContainer;
		public float roundPositionsValue;
	}
}
