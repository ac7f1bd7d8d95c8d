/*
 * Exercises the level's activators and the active objects they drive, as xUnit tests on top of
 * GameTest. Helpers build gravity-free solid bodies, trigger zones wired to an optional target,
 * and a recorder that captures every onActivate value in order. Each test delivers OnTriggerEnter
 * and OnTriggerExit by hand through SendMessage, so the order of those calls is exactly what the
 * activator sees. It then advances frames with Step or StepSeconds and checks the recorded calls
 * or the target's IsActivated. Activators are mostly read after a Step, while EnterActivator and
 * each Activate call are checked straight after the call.
 */
using System.Collections.Generic;
using BugAcademy;
using TMPro;
using UnityEngine;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Switches fed by the world (activators) and the reactions to them (active objects).</summary>
	public class ActivatorTests : GameTest
	{
		/// <summary>A solid body with a DynamicObject, as a level holds one (no gravity, so it stays put).</summary>
		static DynamicObject Obj(DynamicObject.Type type, float y = 0f)
		{
			GameObject go = new GameObject(type.ToString());
			go.transform.position = new Vector3(0, y, 0);
			// Gravity is off so the body keeps the y it was given; the height test depends on the
			// tower staying at 2.6.
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<BoxCollider>();
			DynamicObject dynamicObject = go.AddComponent<DynamicObject>();
			dynamicObject.type = type;
			return dynamicObject;
		}

		/// <summary>
		/// Returns the first Collider on the component's own GameObject, which for Obj is its
		/// BoxCollider and never a child collider added later.
		/// </summary>
		static Collider Col(Component c) { return c.GetComponent<Collider>(); }

		/// <summary>
		/// The new object holds activator T and a trigger BoxCollider. The target may be null;
		/// those tests observe the activator through Record instead of a target.
		/// </summary>
		static T Zone<T>(ActiveObject target = null) where T : Activator
		{
			T zone = Add<T>();
			zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			zone.activeObject = target;
			return zone;
		}

		/// <summary>
		/// Assigns List.Add to onActivate, which replaces any earlier handler. Each later call
		/// appends its bool in order, and calls made before Record are not captured.
		/// </summary>
		static List<bool> Record(Activator activator)
		{
			List<bool> calls = new List<bool>();
			activator.onActivate = calls.Add;
			return calls;
		}

		[Fact]
		public void CountZone_SwitchesItsLampOnWhileEnoughMatchingObjectsAreInside()
		{
			GameObject lamp = new GameObject("Lamp");
			lamp.SetActive(false);
			SwitchActiveObject sw = Add<SwitchActiveObject>();
			sw.objectsOn = new List<GameObject> { lamp };
			sw.objectsOff = new List<GameObject>();
			CountActivator zone = Zone<CountActivator>(sw);
			zone.targetCount = 2;
			zone.excludeTypes = new List<DynamicObject.Type> { DynamicObject.Type.Tree };
			DynamicObject a = Obj(DynamicObject.Type.Pumpkin), b = Obj(DynamicObject.Type.Tomato), tree = Obj(DynamicObject.Type.Tree);
			BoxCollider aSecond = Add<BoxCollider>("part", a.transform);
			BoxCollider sensor = Add<BoxCollider>("sensor", b.transform);
			sensor.isTrigger = true;

			// Of these four entries only one counts, giving objectsCount 1. The part collider
			// belongs to a, so a is not counted twice; b's trigger sensor is ignored, and the tree
			// is left out by excludeTypes.
			foreach (Collider c in new Collider[] { Col(a), aSecond, sensor, Col(tree) })
				zone.SendMessage("OnTriggerEnter", c);
			Step();
			Assert.Equal(1, zone.objectsCount);
			Assert.False(lamp.activeSelf);

			// b's solid collider brings the count to targetCount 2, so the switch turns the lamp
			// on. Its exit takes the count back to 1 and the lamp goes off again.
			zone.SendMessage("OnTriggerEnter", Col(b));
			Step();
			Assert.True(lamp.activeSelf);
			Assert.True(sw.IsActivated());

			zone.SendMessage("OnTriggerExit", Col(b));
			Step();
			Assert.False(lamp.activeSelf);
		}

		[Theory]
		[InlineData(CountActivator.Compare.MoreThan, 2, false)]
		[InlineData(CountActivator.Compare.MoreThanOrEqual, 2, true)]
		[InlineData(CountActivator.Compare.LessThanOrEqual, 2, true)]
		[InlineData(CountActivator.Compare.LessThan, 2, false)]
		[InlineData(CountActivator.Compare.Equal, 1, false)]
		[InlineData(CountActivator.Compare.LessThan, 0, true)]
		public void CountActivator_ComparesTheCountWithItsTarget(CountActivator.Compare compare, int count, bool expected)
		{
			// Each row enters count Salt bodies against targetCount 2. A true comparison records
			// one true call, and a false one records nothing at all rather than a false. For
			// example, MoreThan with 2 is 2 > 2, which is false, so no call. LessThan with 0 is 0
			// < 2, which holds, so the zone fires with nothing inside.
			CountActivator zone = Zone<CountActivator>();
			zone.compare = compare;
			zone.targetCount = 2;
			List<bool> calls = Record(zone);
			for (int i = 0; i < count; i++)
				zone.SendMessage("OnTriggerEnter", Col(Obj(DynamicObject.Type.Salt)));
			Step(2);
			Assert.Equal(expected ? new List<bool> { true } : new List<bool>(), calls);
		}

		[Fact]
		public void BugCountActivator_LeavesSleepingBugsOutOnlyWhenAsked()
		{
			BugCountActivator zone = Zone<BugCountActivator>();
			List<bool> calls = Record(zone);
			// The fly's body is assigned before SetActive(true), so the Fly is fully wired when it
			// turns active.
			GameObject go = new GameObject("Fly");
			go.SetActive(false);
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>();
			Fly fly = go.AddComponent<Fly>();
			fly.body = Add<BugBody>("Body", go.transform);
			go.SetActive(true);
			// The fly sleeps from the start, and with ignoreSleeping still false it counts, so the
			// zone reports true.
			fly.body.state = BugBody.State.Sleeping;

			zone.SendMessage("OnTriggerEnter", Col(fly));
			Step();
			Assert.Equal(new List<bool> { true }, calls);
			// Turning ignoreSleeping on at runtime takes effect on the next step: the sleeping fly
			// drops out and false is recorded.
			zone.ignoreSleeping = true;
			Step();
			Assert.Equal(new List<bool> { true, false }, calls);
			// Waking the fly makes it count again, giving the third call, true. The fourth call,
			// false, shows the destroyed fly is taken out of the count.
			fly.body.state = BugBody.State.Normal;
			Step();
			Object.Destroy(go); // a bug destroyed inside sends no exit
			Step(2);
			Assert.Equal(new List<bool> { true, false, true, false }, calls);
		}

		[Fact]
		public void EnterActivator_AnyType_ActivatesOnFirstEntryOfEachSolidObjectOnly()
		{
			EnterActivator any = Zone<EnterActivator>(), trees = Zone<EnterActivator>();
			any.type = DynamicObject.Type.AnyType;
			trees.type = DynamicObject.Type.Tree;
			List<bool> anyCalls = Record(any), treeCalls = Record(trees);
			DynamicObject pumpkin = Obj(DynamicObject.Type.Pumpkin);
			Collider sensor = Add<SphereCollider>("sensor", Obj(DynamicObject.Type.Bug).transform);
			sensor.isTrigger = true;

			// Each zone gets the pumpkin twice and the bug's trigger sensor once. The AnyType zone
			// fires once, for the first pumpkin entry, and the Tree zone fires for none of them.
			foreach (EnterActivator zone in new[] { any, trees })
			{
				zone.SendMessage("OnTriggerEnter", Col(pumpkin));
				zone.SendMessage("OnTriggerEnter", Col(pumpkin));
				zone.SendMessage("OnTriggerEnter", sensor);
			}
			Assert.Single(anyCalls);
			Assert.Empty(treeCalls);
			// After an exit, the same object entering again fires a second time. No Step is taken
			// here, so EnterActivator reacts inside the trigger message itself.
			any.SendMessage("OnTriggerExit", Col(pumpkin));
			any.SendMessage("OnTriggerEnter", Col(pumpkin));
			Assert.Equal(new List<bool> { true, true }, anyCalls);
		}

		[Fact]
		public void DestroyActivator_DestroysMatchingObjectsAndActivates()
		{
			ActiveObject door = Add<ActiveObject>();
			DestroyActivator any = Zone<DestroyActivator>(door), bugsOnly = Zone<DestroyActivator>();
			any.type = DynamicObject.Type.AnyType;
			bugsOnly.type = DynamicObject.Type.Bug;
			List<DynamicObject> reported = new List<DynamicObject>();
			any.onDestroyed = reported.Add;
			DynamicObject pumpkin = Obj(DynamicObject.Type.Pumpkin);

			// The Bug-only zone ignores the pumpkin by type, and that is checked at once with no
			// Step.
			bugsOnly.SendMessage("OnTriggerEnter", Col(pumpkin));
			Assert.False(pumpkin.isDestroyed);
			// After one step the pumpkin compares equal to null, which is Unity's test for a
			// destroyed object. onDestroyed has reported it once and the zone's door is activated.
			any.SendMessage("OnTriggerEnter", Col(pumpkin));
			Step();
			Assert.True(pumpkin == null);
			Assert.Single(reported);
			Assert.True(door.IsActivated());
		}

		[Fact]
		public void ButtonPlate_ActivatesOnlyWhenPressedPastThreshold_AndIsKeptAwake()
		{
			ActiveObject door = Add<ActiveObject>();
			GameObject go = new GameObject("Button");
			// The button is assembled inactive, so its plate and door are set before it turns
			// active.
			go.SetActive(false);
			Rigidbody plate = Add<Rigidbody>("Plate", go.transform);
			plate.isKinematic = true;
			ButtonActivator button = go.AddComponent<ButtonActivator>();
			button.pressGameObject = plate.gameObject;
			button.activeObject = door;
			go.SetActive(true);

			// A press of 0.2 below the rest position is not enough and 0.31 is, so the threshold
			// lies between them. The sideways offset of 0.5 in the second pose does not stop
			// activation.
			plate.transform.localPosition = new Vector3(0, -0.2f, 0);
			Step();
			Assert.False(door.IsActivated());
			plate.transform.localPosition = new Vector3(0.5f, -0.31f, 0);
			// The plate is put to sleep just before the press and is awake after three steps, so
			// the button keeps its kinematic plate from sleeping.
			plate.Sleep();
			Step(3);
			Assert.True(door.IsActivated());
			Assert.False(plate.IsSleeping());
			// Once the plate is back at rest the door turns off again.
			plate.transform.localPosition = Vector3.zero;
			Step();
			Assert.False(door.IsActivated());
		}

		[Fact]
		public void HeightActivator_ReachesTargetWithTopOfBounds_AndSteadyModeWaitsASecondOfStillness()
		{
			HeightActivator zone = Zone<HeightActivator>(Add<ActiveObject>());
			zone.targetHeight = 3f;
			// A default BoxCollider is a unit cube. The tower at 2.6 therefore tops out at 3.1,
			// which is the currentHeight asserted and reaches targetHeight 3. The low body tops
			// out at 1.5 and does not.
			DynamicObject tower = Obj(DynamicObject.Type.None, 2.6f), low = Obj(DynamicObject.Type.None, 1f);
			zone.SendMessage("OnTriggerEnter", Col(low));
			Step(2);
			Assert.False(zone.activeObject.IsActivated());
			zone.SendMessage("OnTriggerEnter", Col(tower));
			Step(2);
			Assert.Equal(3.1f, zone.currentHeight, 3);
			Assert.True(zone.activeObject.IsActivated());

			// In steady mode a moving body clears allSteady. After the velocity is zeroed, 0.5 s
			// of stillness is still not enough and 1.1 s is.
			zone.hasToBeSteady = true;
			tower.mainRigidbody.velocity = new Vector3(0, 0, 2f);
			StepSeconds(0.5f);
			Assert.False(zone.allSteady);
			tower.mainRigidbody.velocity = Vector3.zero;
			StepSeconds(0.5f);
			Assert.False(zone.allSteady);
			StepSeconds(0.6f);
			Assert.True(zone.allSteady);
			Assert.True(zone.activeObject.IsActivated());

			// With the tower gone the measured height falls below target and the active object
			// turns off.
			zone.SendMessage("OnTriggerExit", Col(tower));
			Step(2);
			Assert.False(zone.activeObject.IsActivated());
		}

		[Fact]
		public void RotationActivator_SwitchesAtPoses_HoldsBetween_AndOffWhenDisabled()
		{
			RotationActivator lever = Add<RotationActivator>();
			List<bool> calls = Record(lever);
			// The poses trace to the calls as follows. At 0 nothing is recorded, since the lever
			// starts off. 88 is within size 5 of 90 and records true, and 45 matches neither pose,
			// so the state holds. 358 lies within 5 of 0 across the wrap and records false, 93
			// records true, and disabling the component records the final false.
			lever.anglesOn = new Vector3(0, 0, 90);
			lever.size = 5;
			foreach (float z in new[] { 0f, 88f, 45f, 358f, 93f })
			{
				lever.transform.localEulerAngles = new Vector3(0, 0, z);
				Step();
			}
			lever.enabled = false;
			Assert.Equal(new List<bool> { true, false, true, false }, calls);
		}

		[Fact]
		public void Timers_FireOnSchedule_ScaledByDistance_AndHoldWhilePaused()
		{
			GameObject go = new GameObject("Timer");
			go.SetActive(false);
			TimerActivator timer = go.AddComponent<TimerActivator>();
			// Equal min and max intervals give the timer a fixed one-second spacing; both are set
			// before the object turns active.
			timer.intervalMin = timer.intervalMax = 1f;
			go.SetActive(true);
			TimerDistanceActivator near = Add<TimerDistanceActivator>();
			near.objectTransform = new GameObject("Target").transform;
			near.objectTransform.position = new Vector3(5, 0, 0);
			near.maxDistance = 10;
			near.minInterval = 1;
			near.maxInterval = 3;
			TimelineActivator timeline = Add<TimelineActivator>();
			timeline.offDuration = timeline.onDuration = 1f;
			timeline.activeObject = Add<ActiveObject>();
			List<bool> timerCalls = Record(timer), nearCalls = Record(near);
			int onFrames = 0, frames = 0;

			// Over these 250 steps the fixed timer fires four times and the distance timer twice.
			// That fits a target at x = 5 of maxDistance 10 picking an interval halfway between 1
			// and 3, that is 2 s. The timeline, with equal on and off durations, is on for roughly
			// half the frames.
			for (; frames < 250; frames++)
			{
				Step();
				if (timeline.activeObject.IsActivated()) onFrames++;
			}
			Assert.Equal(4, timerCalls.Count);
			Assert.Equal(2, nearCalls.Count);
			Assert.InRange(onFrames, 110, 130);

			// While Scene.paused is set, 2.5 s of stepping adds no timer call and leaves the
			// timeline's state where it was.
			Scene.paused = true;
			bool state = timeline.activeObject.IsActivated();
			StepSeconds(2.5f);
			Assert.Equal(4, timerCalls.Count);
			Assert.Equal(state, timeline.activeObject.IsActivated());
		}

		[Fact]
		public void StirAndObjectActive_FollowTheirSource()
		{
			StirActivator stir = Add<StirActivator>();
			stir.stirArea = Add<StirArea>();
			// Disabling the StirArea stops its own updates, so totalStir keeps the values the test
			// writes.
			stir.stirArea.enabled = false;
			stir.threshold = 0.5f;
			GameObjectActivator watcher = Add<GameObjectActivator>();
			watcher.activatorGameObject = new GameObject("Watched");
			List<bool> stirCalls = Record(stir), watchCalls = Record(watcher);

			// The stir value crosses threshold 0.5 upward at 0.6 and back down at 0.2, recording
			// true then false. The watcher records on every step while its object is active: three
			// trues over three steps, then false once the object is inactive.
			Step();
			stir.stirArea.totalStir = 0.6f;
			Step(2);
			watcher.activatorGameObject.SetActive(false);
			stir.stirArea.totalStir = 0.2f;
			Step();
			Assert.Equal(new List<bool> { true, false }, stirCalls);
			Assert.Equal(new List<bool> { true, true, true, false }, watchCalls);
		}

		[Fact]
		public void CombineActivator_NeedsAllInputsOn_ShowsProgress_AndDropsDestroyedInputs()
		{
			ActiveObject[] inputs = { Add<ActiveObject>(), Add<ActiveObject>(), Add<ActiveObject>() };
			CombineActivator combine = Add<CombineActivator>();
			combine.activeObjects = new List<ActiveObject>(inputs);
			combine.text = Add<TextMeshProUGUI>();
			combine.activeObject = Add<ActiveObject>();
			LogicalAndActivator and = Add<LogicalAndActivator>();
			and.activeObjects = new List<ActiveObject>();
			and.activeObject = Add<ActiveObject>();
			// Input 0 is on and input 1 reads on through invert, so the text shows 2/3. Neither
			// the combine output nor the AND over an empty list is activated.
			inputs[0].Activate(true);
			inputs[1].invert = true;
			Step();
			Assert.Equal("2/3", combine.text.text);
			Assert.False(combine.activeObject.IsActivated());
			Assert.False(and.activeObject.IsActivated());

			// Unity completes Object.Destroy at the end of the frame. After it, the destroyed
			// input leaves combine's total, giving 2/2 and turning its output on. The AND, now
			// holding two on inputs, turns on as well.
			Object.Destroy(inputs[2].gameObject);
			and.activeObjects.AddRange(new[] { inputs[0], inputs[1] });
			Step(2);
			Assert.Equal("2/2", combine.text.text);
			Assert.True(combine.activeObject.IsActivated());
			Assert.True(and.activeObject.IsActivated());
		}

		[Fact]
		public void GrabActivator_IsOnWhileAListedObjectIsGrabbed_UnlessItIgnoresActivators()
		{
			GrabActivator activator = Add<GrabActivator>();
			activator.activeObject = Add<ActiveObject>();
			GrabObject box = Add<GrabObject>();
			// The box is listed and grabbed by the activator itself. Setting ignoreActivator on
			// the still-held box turns the output off on the next step.
			activator.Add(box);
			box.Grab(activator);
			Step();
			Assert.True(activator.activeObject.IsActivated());
			box.ignoreActivator = true;
			Step();
			Assert.False(activator.activeObject.IsActivated());
		}

		[Fact]
		public void PointsItemsActivator_SumsDistinctItemsAndSwitchesAboveThreshold()
		{
			PointsItemsActivator zone = Zone<PointsItemsActivator>(Add<ActiveObject>());
			zone.activationThreshold = 6;
			PointsItemsCounter counter = Add<PointsItemsCounter>();
			counter.activator = zone;
			PointsItem jewel = Obj(DynamicObject.Type.ItemJewel).gameObject.AddComponent<PointsItem>(), tv = Obj(DynamicObject.Type.ItemTvFlat).gameObject.AddComponent<PointsItem>();
			jewel.points = 4;
			tv.points = 3;
			// The jewel enters with two colliders and the TV with one. The total is 4 + 3 = 7, not
			// 11, so each item counts once, and 7 passes activationThreshold 6. When the TV
			// leaves, 4 remain, which is below 6, and the output goes off.
			foreach (Collider c in new[] { Col(jewel), Add<BoxCollider>("part", jewel.transform), Col(tv) })
				zone.SendMessage("OnTriggerEnter", c);
			Step();
			Assert.Equal(7f, counter.GetPoints());
			Assert.True(zone.activeObject.IsActivated());
			zone.SendMessage("OnTriggerExit", Col(tv));
			Step();
			Assert.Equal(4f, counter.GetPoints());
			Assert.False(zone.activeObject.IsActivated());
		}

		// ---------------- active objects ----------------

		[Fact]
		public void SwitchActiveObject_SwapsItsObjects_AndTurnsItselfOffAfterDuration()
		{
			GameObject on = new GameObject("On"), off = new GameObject("Off");
			SwitchActiveObject sw = Add<SwitchActiveObject>();
			sw.objectsOn = new List<GameObject> { on };
			sw.objectsOff = new List<GameObject> { off };
			sw.onDuration = 1f;
			Step();
			// Activate swaps the two objects inside the call. onDuration 1 then turns the switch
			// off by itself between 0.9 s and 1.1 s later, swapping them back.
			sw.Activate(true);
			Assert.True(on.activeSelf);
			Assert.False(off.activeSelf);
			StepSeconds(0.9f);
			Assert.True(sw.IsActivated());
			StepSeconds(0.2f);
			Assert.False(sw.IsActivated());
			Assert.False(on.activeSelf);
			Assert.True(off.activeSelf);
		}

		[Fact]
		public void ActiveObjectFlags_InvertReading_HoldOnceSet_AndForceOn()
		{
			ActiveObject inverted = Add<ActiveObject>(), held = Add<ActiveObject>(), forced = Add<ActiveObject>();
			inverted.invert = true;
			held.dontDeactivate = true;
			forced.alwaysActivated = true;
			// The inverted object reads activated before anything is set, and Activate(true) makes
			// it read false. held ignores the later false, and forced reads true even after an
			// explicit false.
			Assert.True(inverted.IsActivated());
			inverted.Activate(true);
			held.Activate(true);
			held.Activate(false);
			Step();
			forced.Activate(false);
			Assert.False(inverted.IsActivated());
			Assert.True(held.IsActivated());
			Assert.True(forced.IsActivated());
		}

		[Fact]
		public void JointAndTransformActiveObjects_DriveMotorSpringTargetsLeverLimitsAndPosition()
		{
			HingeJoint hinge = Add<HingeJoint>();
			HingeJointActiveObject h = hinge.gameObject.AddComponent<HingeJointActiveObject>();
			h.useMotor = h.useSpring = true;
			h.motorTargetVelocityOn = 50;
			h.springTargetPositionOn = 30;
			h.springTargetPositionOff = -10;
			h.duration = 0.5f;
			ConfigurableJointActiveObject c = Add<ConfigurableJointActiveObject>();
			c.configurableJoint = c.gameObject.AddComponent<ConfigurableJoint>();
			c.useTargetPosition = true;
			c.targetPositionOn = Vector3.up;
			LeverActiveObject lever = Add<LeverActiveObject>();
			lever.rotationActivator = Add<RotationActivator>();
			lever.rotationActivator.enabled = false;
			lever.hingeJointActiveObject = h;
			TransformActiveObject door = Add<TransformActiveObject>();
			door.localPosition = true;
			door.localPositionOn = Vector3.up;

			// TransformActiveObject moves the door to localPositionOn inside Activate, with no
			// step needed.
			door.Activate(true);
			Assert.Equal(Vector3.up, door.transform.localPosition);
			// Activation sets the hinge motor velocity to 50 and the spring target to 30 and
			// enables both. It writes targetPositionOn into the configurable joint. The lever,
			// which shares the hinge, sets limits.min to -75 and enables its rotation activator.
			h.Activate(true);
			c.Activate(true);
			lever.Activate(true);
			Assert.Equal(50f, hinge.motor.targetVelocity);
			Assert.Equal(30f, hinge.spring.targetPosition);
			Assert.True(hinge.useMotor && hinge.useSpring);
			Assert.Equal(Vector3.up, c.configurableJoint.targetPosition);
			Assert.Equal(-75f, hinge.limits.min);
			Assert.True(lever.rotationActivator.enabled);

			// After the 0.5 s duration the spring target is back at springTargetPositionOff -10
			// without any deactivation. Deactivating the lever sets limits.min to -15 and disables
			// its rotation activator.
			StepSeconds(0.6f);
			Assert.Equal(-10f, hinge.spring.targetPosition);
			lever.Activate(false);
			Assert.Equal(-15f, hinge.limits.min);
			Assert.False(lever.rotationActivator.enabled);
		}

		[Fact]
		public void Crane_ReelsRopeOutWhileOnAndInWhileOff_WithinLimits()
		{
			CraneActiveObject crane = Add<CraneActiveObject>();
			SpringJoint rope = Add<SpringJoint>();
			crane.springJoints = new[] { rope };
			crane.lengthMin = 1;
			crane.lengthMax = 3;
			crane.speed = 2;
			// At speed 2, a reading of 2 after 0.5 s fits a start at lengthMin 1 plus 2 × 0.5. By
			// 1.5 s the rope is clamped at lengthMax 3, and two seconds off reel it back down to
			// lengthMin 1.
			crane.Activate(true);
			StepSeconds(0.5f);
			Assert.Equal(2f, rope.maxDistance, 1);
			StepSeconds(1f);
			Assert.Equal(3f, rope.maxDistance);
			crane.Activate(false);
			StepSeconds(2f);
			Assert.Equal(1f, rope.maxDistance);
		}

		[Fact]
		public void ForceAndJump_PushBodiesOnPhysicsSteps_ForceStopsAfterDuration_JumpRefusedWhilePaused()
		{
			Physics.gravity = Vector3.zero;
			ForceActiveObject force = Add<ForceActiveObject>();
			force.rigidbody = Add<Rigidbody>();
			force.localDirection = Vector3.right;
			force.strength = 10;
			force.forceMode = ForceMode.Acceleration;
			force.duration = 0.5f;
			JumpActiveObject jump = Add<JumpActiveObject>();
			Rigidbody hopper = Add<Rigidbody>();
			jump.rigidbodies = new List<Rigidbody> { hopper };
			jump.strengthMin = jump.strengthMax = 5;

			// A jump activated while paused leaves the hopper with zero velocity through three
			// steps.
			Scene.paused = true;
			jump.Activate(true);
			Step(3);
			Assert.Equal(Vector3.zero, hopper.velocity);
			Scene.paused = false;
			force.Activate(true);
			jump.Activate(true);
			// An acceleration of 10 for duration 0.5 gives about 10 × 0.5 = 5 in x over the full
			// second, so the force stopped halfway. The unpaused jump of strength 5 leaves the
			// hopper's y velocity between 3.5 and 5.
			StepSeconds(1f);
			Assert.InRange(force.rigidbody.velocity.x, 4.5f, 5.5f);
			Assert.InRange(hopper.velocity.y, 3.5f, 5f);
		}

		[Fact]
		public void ListAndSchedule_ForwardActivation_ScheduleAfterEachDelay()
		{
			ActiveObject a = Add<ActiveObject>(), b = Add<ActiveObject>();
			ListActiveObject list = Add<ListActiveObject>();
			// A null entry sits beside a in the list, and Activate passes both on and off through
			// to a within the call.
			list.activeObjects = new List<ActiveObject> { a, null };
			ScheduleListActiveObject schedule = Add<ScheduleListActiveObject>();
			schedule.list = new[] { new ScheduleListActiveObject.ScheduleListData { time = 1f, activeObject = b } };

			list.Activate(true);
			Assert.True(a.IsActivated());
			list.Activate(false);
			Assert.False(a.IsActivated());
			// The schedule entry at time 1 activates b between 0.9 s and 1.1 s after the schedule
			// itself is activated.
			schedule.Activate(true);
			StepSeconds(0.9f);
			Assert.False(b.IsActivated());
			StepSeconds(0.2f);
			Assert.True(b.IsActivated());
		}

		[Fact]
		public void Particles_PlayOnActivation_StopAfterDurationOrOnDeactivation()
		{
			ParticleActiveObject timed = Add<ParticleActiveObject>();
			timed.particles = Add<ParticleSystem>();
			timed.duration = 0.5f;
			// Duration 0.5 stops playback between 0.4 s and 0.6 s. A later Activate(false) stops
			// it at once.
			timed.Activate(true);
			StepSeconds(0.4f);
			Assert.True(timed.particles.isPlaying);
			StepSeconds(0.2f);
			Assert.False(timed.particles.isPlaying);
			timed.Activate(true);
			timed.Activate(false);
			Assert.False(timed.particles.isPlaying);
			Add<ParticleActiveObject>().Activate(true); // with no particle system assigned
			// The step after activating a ParticleActiveObject without particles must produce an
			// empty Errors result.
			Assert.Empty(Errors(() => Step()));
		}
	}
}
