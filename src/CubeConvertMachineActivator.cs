/*
 * Holds inspector data that pairs a DynamicObject type with a spawn object, plus a move spawn
 * point. The trigger handler has an empty body.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BugAcademy
{
	public class CubeConvertMachineActivator : Activator 
	{

		[Serializable]
		public class CubeConvertMachinePair
		{
			public DynamicObject.Type type;
			public SpawnActiveObject spwan;
		}

		public List<CubeConvertMachinePair> convertRules;
		public SpawnActiveObject moveSpawnPoint;

		void OnTriggerEnter(Collider other)
		{
		}
	}
}
