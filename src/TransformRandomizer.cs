/*
 * Randomizes local rotation around rotationZero, either in whole steps (discrete) or continuously
 * between min and max angles (linear). ResetRandomize restores rotationZero when either mode is
 * on.
 */
using UnityEngine;

namespace BugAcademy
{
		public class TransformRandomizer : Randomizer
		{
				[Header("discrete rotation")]
				public bool discreteRotation;

				public Vector3Int discreteRotationMin;

				public Vector3Int discreteRotationMax;

				public Vector3 discreteRotationStep;

				[Header("linear rotation")]
				public bool linearRotation;

				public Vector3Int linearRotationMin;

				public Vector3Int linearRotationMax;

				[Header("common rotation")]
				public Vector3 rotationZero;

				public override void Randomize()
				{
						if (this.discreteRotation)
						{
								// The int overload of Range excludes the max, so e.g. min 0, max 4
								// and step 90 give 0, 90, 180 or 270 degrees.
								base.transform.localEulerAngles = this.rotationZero + new Vector3(Random.Range(this.discreteRotationMin.x, this.discreteRotationMax.x) * this.discreteRotationStep.x, Random.Range(this.discreteRotationMin.y, this.discreteRotationMax.y) * this.discreteRotationStep.y, Random.Range(this.discreteRotationMin.z, this.discreteRotationMax.z) * this.discreteRotationStep.z);
						}
						// When both modes are on, the linear result overwrites the discrete one.
						if (this.linearRotation)
						{
								base.transform.localEulerAngles = this.rotationZero + Helper.RandomVector(this.linearRotationMin, this.linearRotationMax);
						}
				}

				public override void ResetRandomize()
				{
						if (this.discreteRotation || this.linearRotation)
						{
								base.transform.localEulerAngles = this.rotationZero;
						}
				}
		}
}
