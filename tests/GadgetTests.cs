/*
 * Exercises the game's physics gadgets, hat pedestals and level-building tools. Each test builds
 * its objects by hand in code, often inactive so that fields can be set before their enable logic
 * runs. It then drives them with trigger messages sent directly, stepped frames or direct method
 * calls. Finally it checks positions, velocities, joints, masses and active flags. Tests that
 * count physics effects set Physics.autoSimulation to false, so the engine's own simulation adds
 * no steps beyond the ones the test drives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Physics gadgets, hats, level-building tools.</summary>
	public class GadgetTests : GameTest
	{
		/// <summary>
		/// Returns a new object that is already deactivated, so components added to it can have
		/// their fields filled in before their activation callbacks run. The parent is attached
		/// with worldPositionStays false, so the object's local values stay as they are.
		/// </summary>
		static GameObject Inactive(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// Builds a plain dynamic object at a position. Gravity is off so it stays put between
		/// steps, and the box collider gives Enter a collider to pass. The tests read mainRigidbody
		/// without ever assigning it.
		/// </summary>
		static DynamicObject NewObject(Vector3 position, DynamicObject.Type type = DynamicObject.Type.None)
		{
			GameObject go = new GameObject("Object");
			go.transform.position = position;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<BoxCollider>();
			DynamicObject dynamicObject = go.AddComponent<DynamicObject>();
			dynamicObject.type = type;
			return dynamicObject;
		}

		/// <summary>
		/// Calls the named trigger callback directly on the area's object, passing the first
		/// collider found on the other object, so triggers fire without any physics contact. Pass
		/// "OnTriggerExit" to make the object leave.
		/// </summary>
		static void Enter(Component area, Component other, string message = "OnTriggerEnter")
		{
			area.gameObject.SendMessage(message, other.GetComponent<Collider>());
		}

		static void AssertNear(Vector3 expected, Vector3 actual)
		{
			// Compares two vectors with a tolerance of one thousandth in length, because physics
			// steps and transforms leave float rounding in the results.
			Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
		}

		// physics gadgets
		[Fact]
		public void MagnetPullsABodyInsideItsRadiusAndIsPulledBack()
		{
			// Scale 4 on a sphere of radius 0.5 gives a world radius of 2, so the can at x = 1
			// lies inside the field.
			GameObject go = Inactive("Magnet");
			go.transform.localScale = Vector3.one * 4;
			Magnet magnet = go.AddComponent<Magnet>();
			magnet.rigidbody = go.AddComponent<Rigidbody>();
			magnet.sphereCollider = go.AddComponent<SphereCollider>();
			magnet.sphereCollider.radius = 0.5f;
			magnet.pullStrength = 100;
			go.SetActive(true);
			DynamicObject can = NewObject(new Vector3(1, 0, 0));
			can.gameObject.AddComponent<MagnetPull>().rigidbody = can.mainRigidbody;
			// Both colliders of the same can enter. The magnet must count the can once and keep
			// pulling it until its last collider leaves.
			Collider[] colliders = { can.GetComponent<Collider>(), can.gameObject.AddComponent<SphereCollider>() };
			Physics.autoSimulation = false;

			foreach (Collider collider in colliders)
				go.SendMessage("OnTriggerEnter", collider);
			Step(1, 0.02f);
			go.SendMessage("OnTriggerExit", colliders[0]); // its other collider is still inside
			Step(1, 0.02f);
			go.SendMessage("OnTriggerExit", colliders[1]);
			// This third step comes after both exits and must add nothing, which is why the final
			// velocities equal two pulls.
			Step(1, 0.02f);

			AssertNear(new Vector3(-1f, 0, 0), can.mainRigidbody.velocity); // pulled once a step, two steps
			// Both bodies have the default mass of one, so the reaction gives the magnet +1 on x
			// where the can got −1.
			AssertNear(new Vector3(1f, 0, 0), magnet.rigidbody.velocity);
		}

		[Fact]
		public void SpringJointAreaTiesMatchingObjectsUpToItsLimitUntilDisabled()
		{
			GameObject go = Inactive("Area");
			go.transform.position = new Vector3(5, 0, 0);
			go.AddComponent<BoxCollider>();
			SpringJointArea area = go.AddComponent<SpringJointArea>();
			area.type = DynamicObject.Type.Balloon;
			// A limit of one joint means b is refused while a holds the only joint.
			area.maxJointsCount = 1;
			area.anchor = Vector3.up;
			area.distance = 2;
			area.particles = Add<ParticleSystem>();
			go.SetActive(true);
			DynamicObject a = NewObject(Vector3.zero, DynamicObject.Type.Balloon), b = NewObject(Vector3.zero, DynamicObject.Type.Balloon), tree = NewObject(Vector3.zero, DynamicObject.Type.Tree);
			SpringJointDisableArea disableArea = Add<SpringJointDisableArea>();

			// a enters twice and must still get only one joint, and tree is refused for having the
			// wrong type.
			Enter(area, a); Enter(area, a); Enter(area, tree); Enter(area, b);
			SpringJoint joint = a.GetComponent<SpringJoint>();
			Assert.Single(a.GetComponents<SpringJoint>());
			// connectedAnchor is the area's position (5,0,0) plus anchor (0,1,0), giving (5,1,0).
			// Both min and max distance take distance 2.
			Assert.Equal((new Vector3(5, 1, 0), 2f, 2f), (joint.connectedAnchor, joint.minDistance, joint.maxDistance));
			Assert.Null(b.GetComponent<SpringJoint>());
			Assert.Null(tree.GetComponent<SpringJoint>());
			// a's exit frees its slot so b can take it. The joint checks wait until after a Step.
			Enter(area, a, "OnTriggerExit");
			Enter(area, b);
			Step();
			Assert.Null(a.GetComponent<SpringJoint>());
			Assert.NotNull(b.GetComponent<SpringJoint>());

			// While the area is inside a disable area, existing joints go, new entries get no
			// joint and the particles are hidden.
			Enter(disableArea, area);
			Enter(area, a);
			Step();
			Assert.Null(b.GetComponent<SpringJoint>());
			Assert.Null(a.GetComponent<SpringJoint>());
			Assert.False(area.particles.gameObject.activeSelf);
			// After leaving the disable area, a re-entry gets a joint at once, with no step
			// needed.
			Enter(disableArea, area, "OnTriggerExit");
			Enter(area, a);
			Assert.NotNull(a.GetComponent<SpringJoint>());
		}

		[Fact]
		public void SlingshotHoldsAGrabbedObjectAndLetsGoNearItsCentre()
		{
			GameObject go = Inactive("Slingshot");
			go.AddComponent<BoxCollider>();
			SlingshotArea sling = go.AddComponent<SlingshotArea>();
			sling.anchorPoints = new[] { new Vector3(-1, 1, 0), new Vector3(1, 1, 0) };
			sling.springGrab = 100;
			sling.springRelease = 10;
			sling.releaseDistance = 1;
			sling.lineRenderers = new[] { Add<SpringJointLineRenderer>(), Add<SpringJointLineRenderer>() };
			sling.idleLineRenderer = new GameObject("Idle");
			go.SetActive(true);
			DynamicObject stone = NewObject(new Vector3(0, 0, -3));
			GrabObject grab = stone.gameObject.AddComponent<GrabObject>();
			Physics.autoSimulation = false;

			// A stone that is not grabbed gets no joints when it enters.
			Enter(sling, stone);
			Assert.Null(stone.GetComponent<SpringJoint>());
			// Once grabbed, entering adds one spring joint per anchor point, in anchor order. Each
			// joint is handed to the line renderer at the same index, and the idle line hides.
			grab.Grab(stone);
			Enter(sling, stone);
			SpringJoint[] joints = stone.GetComponents<SpringJoint>();
			Assert.Equal(new[] { new Vector3(-1, 1, 0), new Vector3(1, 1, 0) }, joints.Select(j => j.connectedAnchor));
			Assert.False(sling.idleLineRenderer.activeSelf);
			Assert.Same(joints[1], sling.lineRenderers[1].springJoint);

			// After release, the next step switches the springs from springGrab 100 to
			// springRelease 10.
			grab.Release(stone);
			Step(1, 0.02f);
			Assert.Equal(10f, joints[0].spring);
			// The stone now sits 0.5 from the slingshot at the origin, within releaseDistance 1,
			// so the next step lets go. The joints are removed, the idle line shows and the spring
			// lines hide.
			stone.transform.position = new Vector3(0, 0, 0.5f);
			Step(1, 0.02f);
			Assert.Empty(stone.GetComponents<SpringJoint>());
			Assert.True(sling.idleLineRenderer.activeSelf);
			Assert.False(sling.lineRenderers[0].gameObject.activeSelf);
		}

		[Fact]
		public void TeleportMovesAllBodiesAndJarFillsWithDestroyedObjects()
		{
			Transform target = new GameObject("Target").transform;
			target.position = new Vector3(10, 0, 0);
			TeleportArea teleport = Add<TeleportArea>();
			teleport.teleportTo = target;
			DynamicObject cow = NewObject(new Vector3(1, 0, 0));
			Transform leg = new GameObject("Leg").transform;
			leg.position = new Vector3(1, -1, 0);
			leg.gameObject.AddComponent<Rigidbody>();
			// The leg is a second body listed in allRigidbodies. The cow goes from (1,0,0) to the
			// target (10,0,0), and the leg keeps its −1 offset on y, landing at (10,-1,0).
			cow.allRigidbodies = new[] { cow.mainRigidbody, leg.GetComponent<Rigidbody>() };
			Enter(teleport, cow);
			Assert.Equal((new Vector3(10, 0, 0), new Vector3(10, -1, 0)), (cow.transform.position, leg.position));

			GameObject jarGo = Inactive("Jar");
			Jar jar = jarGo.AddComponent<Jar>();
			jar.rigidbody = jarGo.AddComponent<Rigidbody>();
			jar.destroyActivator = Add<DestroyActivator>();
			jar.destroyActivator.type = DynamicObject.Type.AnyType;
			jar.objectsContainer = new GameObject("Inside").transform;
			// The two children of the container act as fill stages, and activating the jar hides
			// both.
			GameObject[] stages = { new GameObject("1"), new GameObject("2") };
			foreach (GameObject stage in stages)
				stage.transform.SetParent(jar.objectsContainer);
			(jar.baseMass, jar.massPerObject) = (2f, 0.5f);
			jarGo.SetActive(true);
			Assert.False(stages[0].activeSelf);
			Enter(jar.destroyActivator, NewObject(Vector3.zero));
			// The first destroyed object shows stage one and sets the mass to baseMass +
			// massPerObject = 2 + 0.5 = 2.5.
			Assert.Equal((true, false, 2.5f, true), (stages[0].activeSelf, stages[1].activeSelf, jar.rigidbody.mass, jar.destroyActivator.enabled));
			Enter(jar.destroyActivator, NewObject(Vector3.zero));
			// The second object shows stage two and brings the mass to 3. With every stage shown,
			// the activator is switched off.
			Assert.Equal((true, 3f, false), (stages[1].activeSelf, jar.rigidbody.mass, jar.destroyActivator.enabled));
		}

		[Fact]
		public void SelfInflatingBalloonGrowsFromTheRopeAnchorAndLifts()
		{
			DynamicObject box = NewObject(Vector3.zero);
			GrabObject grab = box.gameObject.AddComponent<GrabObject>();
			GameObject go = Inactive("Balloon");
			go.transform.position = new Vector3(0, 5, 0);
			go.transform.localScale = Vector3.one * 2;
			go.AddComponent<Rigidbody>().useGravity = false;
			Balloon balloon = go.AddComponent<Balloon>();
			balloon.springJoint = go.AddComponent<SpringJoint>();
			balloon.springJoint.autoConfigureConnectedAnchor = false;
			// The rope is tied to the box's body. Enabling the balloon raises the box's GrabObject
			// count to 1, and disabling it drops the count back to 0.
			balloon.springJoint.connectedBody = box.mainRigidbody;
			balloon.springJoint.connectedAnchor = Vector3.up;
			(balloon.strength, balloon.margin, balloon.inflateDuration) = (20f, 1f, 2f);
			go.SetActive(true);
			Assert.Equal(1, grab.balloonsAttachedCount);
			BalloonSelfInflate self = Add<BalloonSelfInflate>();
			self.balloon = balloon;
			(self.waitDurationMin, self.waitDurationMax) = (0.5f, 0.5f);
			Physics.autoSimulation = false;

			go.SetActive(false);
			Assert.Equal(0, grab.balloonsAttachedCount);
			// waitDurationMin and waitDurationMax are both 0.5, so after 0.6 s the balloon is
			// active again and counted again. It is placed at the rope's connected anchor: (0,1,0)
			// on the box at the origin.
			StepSeconds(0.6f);
			Assert.True(go.activeSelf);
			Assert.Equal(1, grab.balloonsAttachedCount);
			AssertNear(Vector3.up, go.transform.position);
			StepSeconds(1f);

			// One second into the 2 s inflateDuration, the x scale lies between 1 and 1.1, about
			// half the original 2, and the balloon is already rising.
			Assert.InRange(go.transform.localScale.x, 1f, 1.1f);
			Assert.True(go.GetComponent<Rigidbody>().velocity.y > 0);
		}

		[Fact]
		public void RopeAndJointLinesJoinTheirEnds()
		{
			Rigidbody other = Add<Rigidbody>();
			other.transform.position = new Vector3(5, 0, 0);
			GameObject go = new GameObject("Joint");
			go.transform.position = new Vector3(1, 0, 0);
			SpringJoint tied = go.AddComponent<SpringJoint>();
			(tied.anchor, tied.connectedBody, tied.connectedAnchor) = (Vector3.up, other, new Vector3(0, 2, 0));
			LineRenderer jointLine = go.AddComponent<LineRenderer>();
			go.AddComponent<JointLineRenderer>();
			SpringJoint free = Add<SpringJoint>("Free");
			(free.anchor, free.connectedAnchor) = (Vector3.up, new Vector3(3, 3, 3));
			free.transform.position = new Vector3(1, 0, 0);
			LineRenderer freeLine = free.gameObject.AddComponent<LineRenderer>();
			free.gameObject.AddComponent<SpringJointLineRenderer>();
			SpringJoint world = Add<SpringJoint>("World"); // tied to a world point, no connected body
			world.connectedAnchor = new Vector3(3, 3, 3);
			LineRenderer worldLine = world.gameObject.AddComponent<LineRenderer>();
			world.gameObject.AddComponent<JointLineRenderer>();
			SpringJointsLineRenderer chain = Add<SpringJointsLineRenderer>();
			chain.springJoints = new[] { tied, free };
			chain.lineRenderer = chain.gameObject.AddComponent<LineRenderer>();
			GameObject rope = Inactive("Rope");
			for (int i = 0; i < 2; i++)
				new GameObject("Segment").transform.SetParent(rope.transform, false);
			rope.transform.GetChild(1).localPosition = new Vector3(0, -1.2f, 0);
			// Each rope segment contributes these three points, offset by the segment's local
			// position.
			rope.AddComponent<RopeSegmentsLineRenderer>().points = new[] { new Vector3(0, 0.5f, 0), Vector3.zero, new Vector3(0, -0.5f, 0) };
			rope.SetActive(true);

			Step();

			// The joint line starts at the object's own position (1,0,0), not at its anchor, and
			// ends at the connected body's anchor in world space: (5,0,0) + (0,2,0) = (5,2,0).
			Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(5, 2, 0) }, new[] { jointLine.GetPosition(0), jointLine.GetPosition(1) });
			// The SpringJointLineRenderer writes in the object's local space. It starts at the
			// anchor, up, and ends at the world point (3,3,3) minus the position (1,0,0), which is
			// (2,3,3).
			Assert.Equal(new[] { Vector3.up, new Vector3(2, 3, 3) }, new[] { freeLine.GetPosition(0), freeLine.GetPosition(1) });
			// With no connected body, the connected anchor is already a world point and is used as
			// it stands.
			Assert.Equal(new Vector3(3, 3, 3), worldLine.GetPosition(1));
			// The chain lists each joint's connected end, (5,2,0) then (3,3,3), and closes on the
			// last joint's own anchor in world space: (1,0,0) plus up gives (1,1,0).
			Assert.Equal(new[] { new Vector3(5, 2, 0), new Vector3(3, 3, 3), new Vector3(1, 1, 0) }, Enumerable.Range(0, 3).Select(chain.lineRenderer.GetPosition));
			LineRenderer ropeLine = rope.GetComponent<LineRenderer>();
			Assert.Equal(5, ropeLine.positionCount);
			float[] ys = Enumerable.Range(0, 5).Select(i => ropeLine.GetPosition(i).y).ToArray();
			// Segment 0 gives 0.5, 0 and −0.5, and segment 1 at −1.2 gives −0.7, −1.2 and −1.7.
			// The shared end −0.5 and start −0.7 merge into their midpoint −0.6, so 2 × 3 − 1 = 5
			// points remain. Values are rounded to hundredths before comparing.
			Assert.Equal(new[] { 0.5f, 0f, -0.6f, -1.2f, -1.7f }, ys.Select(y => Mathf.Round(y * 100) / 100));
		}

		[Fact]
		public void RotationLimitSpringsBackAndOffsetScaleFollowsTheRoot()
		{
			LimitRotation limit = Add<LimitRotation>();
			limit.limitForce = 10;
			// The body starts 30° round on y, so the limit must turn it back with a negative
			// angular velocity.
			limit.transform.eulerAngles = new Vector3(0, 30, 0);
			Transform root = new GameObject("Root").transform;
			GameObject prop = Inactive("Prop");
			prop.transform.position = new Vector3(2, 0, 0);
			prop.AddComponent<OffsetScaleObject>().rootTransform = root;
			prop.SetActive(true);
			Rigidbody body = Add<Rigidbody>();
			body.transform.position = new Vector3(1, 0, 0);
			GameObject hinge = Inactive("Hinge");
			SpringJoint joint = hinge.AddComponent<SpringJoint>();
			(joint.connectedBody, joint.connectedAnchor) = (body, new Vector3(1, 0, 0));
			hinge.AddComponent<OffsetScaleJoint>().rootTransform = root;
			hinge.SetActive(true);
			Physics.autoSimulation = false;

			// Scaling the root by 3 moves the prop from (2,0,0) to (6,0,0), and the joint's
			// connected anchor must follow the same root.
			root.localScale = Vector3.one * 3;
			Rigidbody limited = limit.GetComponent<Rigidbody>();
			Step(25, 1f / 240f); // five physics steps at a high frame rate
			float fastFrames = limited.angularVelocity.y;
			// The spin is cleared so the second run starts from rest, like the first.
			limited.angularVelocity = Vector3.zero;
			Step(3, 1f / 30f); // five more at a low one

			Assert.True(fastFrames < 0);
			// The two runs must match to three decimals, so the limit's push must depend on
			// physics steps and not on the number of rendered frames.
			Assert.Equal(fastFrames, limited.angularVelocity.y, 3);
			AssertNear(new Vector3(6, 0, 0), prop.transform.position);
			AssertNear(new Vector3(5, 0, 0), joint.connectedAnchor);
		}

		[Fact]
		public void StirringSpeedsUpTheWaterAndSteamThenSettles()
		{
			GameObject water = Inactive("Water");
			water.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Water"));
			WaterMaterial waterMaterial = water.AddComponent<WaterMaterial>();
			water.SetActive(true);
			GameObject go = Inactive("Pot");
			StirArea stir = go.AddComponent<StirArea>();
			(stir.type, stir.angularStirThreshold, stir.stirDecrease) = (DynamicObject.Type.Spoon, 10f, 0.5f);
			stir.waterMaterial = waterMaterial;
			stir.steamParticles = Add<ParticleSystem>();
			go.SetActive(true);
			// The stir threshold of 10 is below the spoon's spin of 20.
			DynamicObject spoon = NewObject(Vector3.zero, DynamicObject.Type.Spoon);
			BoxCollider handle = spoon.gameObject.AddComponent<BoxCollider>();
			spoon.mainRigidbody.angularVelocity = new Vector3(0, 20, 0);
			DynamicObject tree = NewObject(Vector3.zero, DynamicObject.Type.Tree);
			// The tree spins faster but has the wrong type, so it must not stir.
			tree.mainRigidbody.angularVelocity = new Vector3(0, 100, 0);
			Physics.autoSimulation = false;

			Enter(stir, tree);
			Enter(stir, spoon);
			// The spoon's second collider enters as well, and the spoon must still count once.
			go.SendMessage("OnTriggerEnter", handle);
			StepSeconds(1f);
			Material material = water.GetComponent<MeshRenderer>().sharedMaterial;
			// One second of spinning fills totalStir to 1. At that level uvSpeed is 0.2, the
			// water's bump scale is 1, steam runs at 200 per second and the main texture offset
			// has moved.
			Assert.Equal((1f, 0.2f), (stir.totalStir, waterMaterial.uvSpeed));
			Assert.Equal(1f, material.GetFloat("_BumpScale"));
			Assert.Equal(200f, stir.steamParticles.emission.rateOverTime.constantMax);
			Assert.NotEqual(Vector2.zero, material.GetTextureOffset("_MainTex"));

			// Only one of the spoon's colliders leaves, so it stays inside and the stir does not
			// fall.
			go.SendMessage("OnTriggerExit", handle);
			StepSeconds(0.2f);
			Assert.Equal(1f, stir.totalStir);
			DynamicObject lost = NewObject(Vector3.zero, DynamicObject.Type.Spoon);
			lost.mainRigidbody.angularVelocity = new Vector3(0, 20, 0);
			Enter(stir, lost);
			// The spoon is destroyed while still counted as inside, and the area must keep working
			// with that entry.
			Object.Destroy(lost.gameObject); // no exit comes for it
			Enter(stir, spoon, "OnTriggerExit");
			StepSeconds(1f);
			// With no spoon stirring, stirDecrease 0.5 per second takes totalStir from 1 to about
			// 0.5 over the second.
			Assert.InRange(stir.totalStir, 0.45f, 0.55f);
		}

		// hats
		static HatPlacer NewHatPlacer(Transform parent, params Hat.HatId[] ids)
		{
			// Builds a HatPlacer under parent with one Hat child per id, each named after its id,
			// in the order given.
			HatPlacer placer = Add<HatPlacer>("Placer", parent);
			placer.hats = ids.Select(id => { Hat hat = Add<Hat>(id.ToString(), placer.transform); hat.hatId = id; return hat; }).ToList();
			return placer;
		}

		static HatSelector NewHatSelector(int starsRequired)
		{
			// The pedestal is built inactive so its pillar, sign, plate and requirement are set
			// before it enables and first shows its locked or unlocked state.
			GameObject go = Inactive("Pedestal");
			HatSelector selector = go.AddComponent<HatSelector>();
			selector.pillarContainer = new GameObject("Pillar");
			selector.pillarHidden = new GameObject("Hidden");
			selector.sign = new GameObject("Sign");
			Add<TextMeshProUGUI>("SignText", selector.sign.transform);
			GameObject plate = Inactive("Plate");
			plate.AddComponent<Rigidbody>().useGravity = false;
			selector.button = plate.AddComponent<ButtonActivator>();
			// The plate is its own pressGameObject, and Press lowers it.
			selector.button.pressGameObject = plate;
			plate.SetActive(true);
			(selector.hatId, selector.starsRequired) = (Hat.HatId.Crown, starsRequired);
			go.SetActive(true);
			return selector;
		}

		static void Press(HatSelector selector)
		{
			// Lowering the plate by 0.5 and stepping counts as a press. The locked test raises the
			// plate back to zero and steps before pressing again.
			selector.button.transform.localPosition = new Vector3(0, -0.5f, 0);
			Step();
		}

		[Fact]
		public void PressingAnUnlockedPedestalPutsTheHatOnTheBugAndKeepsIt()
		{
			// A 30 s Fly_Tutorial run is recorded so progress meets the pedestal's requirement of
			// 3 stars.
			LevelProgress run = new LevelProgress(LevelScene.LevelID.Fly_Tutorial);
			run.SetTime(30);
			GameProgress.Instance.UpdateLevelProgress(run);
			HatSelector selector = NewHatSelector(3);
			GameObject bugGo = Inactive("Fly");
			bugGo.AddComponent<Rigidbody>();
			bugGo.AddComponent<Fly>().body = bugGo.AddComponent<BugBody>();
			HatPlacer placer = NewHatPlacer(bugGo.transform, Hat.HatId.Crown, Hat.HatId.TopHat);
			bugGo.SetActive(true);
			Physics.autoSimulation = false;

			Press(selector);

			// In the unlocked state the pillar shows, while the hidden variant and the star sign
			// hide.
			Assert.Equal((true, false, false), (selector.pillarContainer.activeSelf, selector.pillarHidden.activeSelf, selector.sign.activeSelf));
			// Only the crown, the pedestal's hat, is worn.
			Assert.Equal(new[] { true, false }, placer.hats.Select(h => h.gameObject.activeSelf));
			// The choice is written to the prefs file under the test data path.
			Assert.Contains("HatId", File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.txt")));
			GameObject secondBug = Inactive("Fly2");
			secondBug.AddComponent<Rigidbody>();
			secondBug.AddComponent<Fly>().body = secondBug.AddComponent<BugBody>();
			// A bug created later must pick up the saved crown even though its hats come in a
			// different order.
			HatPlacer later = NewHatPlacer(secondBug.transform, Hat.HatId.TopHat, Hat.HatId.Crown);
			secondBug.SetActive(true);
			Step();
			Assert.Equal(new[] { false, true }, later.hats.Select(h => h.gameObject.activeSelf));
		}

		[Fact]
		public void LockedPedestalRefusesTheHatUntilProgressGivesTheStars()
		{
			HatSelector selector = NewHatSelector(1);
			Physics.autoSimulation = false;
			// One star is required and there is no progress yet, so the pedestal is locked and a
			// press must leave the hat at None.
			Assert.Equal((false, true, true), (selector.pillarContainer.activeSelf, selector.pillarHidden.activeSelf, selector.sign.activeSelf));
			Press(selector);
			Assert.Equal(Hat.HatId.None, HatsManager.instance.hatId);

			LevelProgress run = new LevelProgress(LevelScene.LevelID.Fly_Tutorial);
			// The 100 s run alone does not update the pedestal. The GameProgressChanged event
			// makes it check again.
			run.SetTime(100);
			GameProgress.Instance.UpdateLevelProgress(run);
			EventManager.instance.TriggerEvent(EventManager.EventId.GameProgressChanged);
			Assert.True(selector.pillarContainer.activeSelf);
			// The plate is raised and stepped first so that the next press registers as a new one.
			selector.button.transform.localPosition = Vector3.zero;
			Step();
			Press(selector);
			Assert.Equal(Hat.HatId.Crown, HatsManager.instance.hatId);
		}

		[Fact]
		public void PedestalBuildsItsPillarWithTheHatAndStarSign()
		{
			HatSelector selector = NewHatSelector(0);
			// The requirement is changed after enabling, and SetupPillars is called directly.
			selector.starsRequired = 3;
			selector.sign.SetActive(true); // as in the editor
			// This old child must be cleared so that only the new pillar remains.
			new GameObject("Old").transform.SetParent(selector.pillarContainer.transform);
			GameObject prefab = new GameObject("BeePillar");
			NewHatPlacer(prefab.transform, Hat.HatId.Crown, Hat.HatId.Viking);
			selector.pillarPrefabs = new[] { new HatSelector.PillarPair { pillarId = HatSelector.PillarId.Fly, prefab = new GameObject("FlyPillar") }, new HatSelector.PillarPair { pillarId = HatSelector.PillarId.Bee, prefab = prefab } };
			selector.pillarId = HatSelector.PillarId.Bee;

			selector.SetupPillars();
			// Changing the worn hat afterwards must not change the pillar. It still shows the
			// pedestal's crown rather than the worn Viking.
			HatsManager.instance.hatId = Hat.HatId.Viking;

			Assert.Equal(1, selector.pillarContainer.transform.childCount);
			HatPlacer shown = selector.pillarContainer.GetComponentInChildren<HatPlacer>(true);
			Assert.Equal(new[] { true, false }, shown.hats.Select(h => h.gameObject.activeSelf));
			// The sign text shows the star requirement, 3.
			Assert.Equal("3", selector.sign.GetComponentInChildren<TMP_Text>().text);
		}

		// level-building tools
		[Fact]
		public void UvMapperGivesEveryVertexTheColourCellEvenWithoutSourceUv2()
		{
			// Four vertices and no uv2 at all.
			Mesh original = new Mesh { vertices = new Vector3[4] };
			GameObject go = new GameObject("Prop");
			UVMapper mapper = go.AddComponent<UVMapper>();
			(mapper.originalMesh, mapper.colorPosition, mapper.size) = (original, new Vector2(3, 1), 16);

			mapper.Setup();

			Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
			// For colorPosition (3,1) and size 16, every vertex gets (7/16, 3/16), that is
			// (2·3+1)/16 and (2·1+1)/16.
			Assert.Equal(Enumerable.Repeat(new Vector2(7f / 16, 3f / 16), 4), mesh.uv2);
			// Setup writes to the mesh in the MeshFilter, not to originalMesh, whose uv2 stays
			// empty.
			Assert.Empty(original.uv2);
			// Reset leaves the filter with a mesh that has no uv2.
			mapper.Reset();
			Assert.Empty(go.GetComponent<MeshFilter>().sharedMesh.uv2);
		}

		[Fact]
		public void RandomizersPickOneVariantAndResetToTheFirst()
		{
			GameObject[] variants = { new GameObject("a"), new GameObject("b"), new GameObject("c") };
			EnableRandomizer enable = Add<EnableRandomizer>();
			enable.objects = variants;
			List<Material> materials = new List<Material> { new Material(Shader.Find("a")), new Material(Shader.Find("b")), new Material(Shader.Find("c")) };
			MeshRandomizer connected = Add<MeshRandomizer>();
			(connected.meshes, connected.meshesColliders, connected.materials, connected.gameObjects) = (new List<Mesh>(), new List<Mesh>(), new List<Material>(), variants.ToList());
			MeshRandomizer meshes = Add<MeshRandomizer>();
			meshes.meshFilter = meshes.gameObject.AddComponent<MeshFilter>();
			meshes.meshCollider = meshes.gameObject.AddComponent<MeshCollider>();
			meshes.meshRenderer = meshes.gameObject.AddComponent<MeshRenderer>();
			(meshes.meshes, meshes.meshesColliders, meshes.materials, meshes.gameObjects) = (Enumerable.Range(1, 3).Select(k => new Mesh { vertices = new[] { Vector3.zero, new Vector3(2f * k, 2f * k, 0f) } }).ToList(), new List<Mesh>(), materials, new List<GameObject>());
			(meshes.addBoxCollider, meshes.addSphereCollider, meshes.connectedMeshRandomizer) = (true, true, connected);
			GameObject uvGo = Inactive("UV");
			UVRandomizer uv = uvGo.AddComponent<UVRandomizer>();
			(uv.meshFilters, uv.uv2List, uv.uv2Range) = (new List<MeshFilter> { uv.gameObject.AddComponent<MeshFilter>() }, new List<Vector2>(), new Rect(0.2f, 0.4f, 0.1f, 0.1f));
			// uv2Range spans x 0.2–0.3 and y 0.4–0.5. While uv2List is empty, each pick must fall
			// inside it.
			uv.meshFilters[0].sharedMesh = new Mesh { vertices = new Vector3[3] };
			uvGo.SetActive(true);

			for (int i = 0; i < 5; i++)
			{
				enable.Randomize();
				// Each run must leave exactly one variant active.
				Assert.Single(variants, v => v.activeSelf);
				meshes.Randomize();
				int index = meshes.meshes.IndexOf(meshes.meshFilter.sharedMesh);
				Assert.Same(meshes.meshFilter.sharedMesh, meshes.meshCollider.sharedMesh);
				// The connected randomizer must take the same index as meshes, so variant index is
				// the active one.
				Assert.True(variants[index].activeSelf);
				Assert.Same(materials[index], meshes.meshRenderer.sharedMaterial);
				BoxCollider box = Assert.Single(meshes.GetComponents<BoxCollider>());
				// Mesh k spans (0,0,0) to (2k,2k,0), with k = index + 1. So index i gives a box
				// centre of (i+1,i+1,0) and a size of (2i+2,2i+2,0).
				Assert.Equal((new Vector3(index + 1, index + 1, 0f), new Vector3(2 * index + 2, 2 * index + 2, 0f)), (box.center, box.size));
				// Each Randomize must replace the box and sphere colliders rather than add more.
				// The sphere radius i+1 is half the box size.
				Assert.Equal(index + 1, Assert.Single(meshes.GetComponents<SphereCollider>()).radius);
				uv.Randomize();
				// Every vertex of the mesh gets the same cell.
				Vector2 cell = uv.meshFilters[0].sharedMesh.uv2.Distinct().Single();
				Assert.True(uv.uv2Range.Contains(cell));
			}
			meshes.ResetRandomize();
			// Once uv2List has an entry, the pick comes from it: (0.9,0.9) lies outside uv2Range.
			uv.uv2List.Add(new Vector2(0.9f, 0.9f));
			uv.Randomize();
			// ResetRandomize returns to index 0, with the first material and the first variant
			// active.
			Assert.Equal((materials[0], variants[0].activeSelf), (meshes.meshRenderer.sharedMaterial, true));
			Assert.Equal(new Vector2(0.9f, 0.9f), uv.meshFilters[0].sharedMesh.uv2[0]);
		}

		/// <summary>
		/// A chance of 1 always places the prefab and a chance of 0 never does. Either way the old
		/// child is removed.
		/// </summary>
		[Theory]
		[InlineData(1f, 1)]
		[InlineData(0f, 0)]
		public void PrefabRandomizerReplacesTheChildrenWithAtMostOnePrefab(float chance, int children)
		{
			PrefabRandomizer randomizer = Add<PrefabRandomizer>();
			new GameObject("Old").transform.SetParent(randomizer.transform);
			GameObject prefab = new GameObject("Rock");
			prefab.transform.position = new Vector3(5, 5, 5);
			(randomizer.prefabs, randomizer.chance) = (new List<GameObject> { prefab }, chance);

			randomizer.Randomize();

			Assert.Equal(children, randomizer.transform.childCount);
			if (children == 1)
				Assert.Equal((Vector3.zero, "Rock(Clone)"), (randomizer.transform.GetChild(0).localPosition, randomizer.transform.GetChild(0).name));
			// ResetRandomize removes the placed prefab, leaving no children.
			randomizer.ResetRandomize();
			Assert.Equal(0, randomizer.transform.childCount);
		}

		[Fact]
		public void RandomizeChildrenScattersKeptChildrenOrHidesTheGroup()
		{
			RandomizeChildren group = Add<RandomizeChildren>();
			for (int i = 0; i < 4; i++)
				new GameObject("Child").transform.SetParent(group.transform);
			(group.enabledChildrenMin, group.positionMin, group.positionMax, group.scaleMin) = (1f, Vector3.one, new Vector3(2, 2, 2), Vector3.one * 2);

			// enabledChildrenMin 1 keeps all four children active. Each child's position falls
			// between positionMin (1,1,1) and positionMax (2,2,2), and each x scale must lie
			// between 1 and 2.
			group.Randomize();

			foreach (Transform child in group.transform)
			{
				Assert.True(child.gameObject.activeSelf);
				Assert.InRange(child.localPosition.y, 1f, 2f);
				Assert.InRange(child.localScale.x, 1f, 2f);
			}
			// With enabledSelf set to 0, Randomize deactivates the whole group.
			group.enabledSelf = 0;
			group.Randomize();
			Assert.False(group.gameObject.activeSelf);
		}

		[Fact]
		public void WallsBlocksAndTilesBuildTheirShapes()
		{
			Wall wall = Add<Wall>();
			// The z scale is negative, and GetSize must still report (2,3,4).
			wall.transform.localScale = new Vector3(2, 3, -4);
			GameObject go = new GameObject("WallFull");
			go.AddComponent<MeshRenderer>();
			WallFull full = go.AddComponent<WallFull>();
			(full.wallSize, full.uv1Rect) = (new Vector3(4, 2, 1), new Rect(0, 0, 1, 0.5f));
			// The two old children must be replaced by a single shadow child.
			new GameObject("Old").transform.SetParent(go.transform);
			new GameObject("Old2").transform.SetParent(go.transform);
			Block block = Add<Block>();
			(block.top, block.middle) = (new GameObject("Top"), new GameObject("Middle"));
			IsometricPack3dTile tile = Add<IsometricPack3dTile>();
			(tile.meshRenderer, tile.materials) = (tile.gameObject.AddComponent<MeshRenderer>(), new List<Material> { new Material(Shader.Find("a")), new Material(Shader.Find("b")) });

			full.Setup();
			block.SetMiddle();
			tile.selectedMaterialIndex = 1;
			tile.gameObject.SendMessage("OnValidate");
			// Index 2 is out of range for two materials, so the material from index 1 stays.
			tile.selectedMaterialIndex = 2;
			tile.gameObject.SendMessage("OnValidate");

			AssertNear(new Vector3(2, 3, 4), wall.GetSize());
			AssertNear(new Vector3(6, 4, 1), full.GetSize());
			Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
			// Vertex 3 lies at half of wallSize (4,2,1), with z negated, giving (2,1,-0.5). Its uv
			// (1,0.5) is the far corner of uv1Rect.
			Assert.Equal(new Vector3(2, 1, -0.5f), mesh.vertices[3]);
			Assert.Equal(new Vector2(1, 0.5f), mesh.uv[3]);
			Transform shadow = go.transform.Cast<Transform>().Single();
			Assert.Equal(("wall shadow", UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly), (shadow.name, shadow.GetComponent<MeshRenderer>().shadowCastingMode));
			// The shadow child carries no WallFull of its own.
			Assert.Null(shadow.GetComponent<WallFull>());
			// GetWalls keeps only the objects that carry a Wall, and the WallFull counts as one.
			Assert.Equal(new Wall[] { wall, full }, Wall.GetWalls(new[] { wall.gameObject, block.gameObject, go }));
			// SetMiddle hides the top and shows the middle, and GetBlocks keeps only objects that
			// carry a Block.
			Assert.Equal((false, true), (block.top.activeSelf, block.middle.activeSelf));
			Assert.Equal(new[] { block }, Block.GetBlocks(new[] { wall.gameObject, block.gameObject }));
			Assert.Same(tile.materials[1], tile.meshRenderer.sharedMaterial);
		}
	}
}
