/*
 * Tests for score counters, breakable objects and spawners, each building a small scene in code,
 * advancing frames and checking the result. Components are mostly created on inactive objects,
 * configured, then activated with Wake, so their setup runs only after the test has filled in
 * their fields. Alive counts only active objects, so templates parked under inactive holders are
 * not counted. Object.Destroy takes effect at the end of a frame, which is why destruction checks
 * step at least one frame first.
 */
using System.Collections.Generic;
using System.Linq;
using BugAcademy;
using Rewired;
using UnityEngine;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Score counters, breakable objects, spawning.</summary>
	public class WorldTests : GameTest
	{
		/// <summary>A component on an inactive object, woken by Wake after its fields are set.</summary>
		static T Off<T>(string name = null) where T : Component
		{
			// The object is deactivated before the component is added, so the component's own
			// setup does not run yet and the test can fill its fields first.
			GameObject go = new GameObject(name ?? typeof(T).Name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Returns the same component so that waking can be chained inside an assignment or a call.
		/// </summary>
		static T Wake<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }

		static DynamicObject Body(string name = "Body")
		{
			GameObject go = new GameObject(name);
			// Gravity is off so the body stays where a test puts it and keeps any velocity it is
			// given.
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<BoxCollider>();
			return go.AddComponent<DynamicObject>();
		}

		/// <summary>A prefab: kept under an inactive holder, so it is not live but its copies are.</summary>
		static T Prefab<T>(T c) where T : Component
		{
			GameObject shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			c.transform.SetParent(shelf.transform);
			return c;
		}

		/// <summary>
		/// The fields are set while the object is inactive, so the values are in place before the
		/// component runs.
		/// </summary>
		static CollisionDestructibleObject Breakable(int points, float minForce = 0f, float health = 0f)
		{
			CollisionDestructibleObject d = Off<CollisionDestructibleObject>("Vase");
			d.gameObject.AddComponent<BoxCollider>();
			d.destructionPoints = points;
			d.minForce = minForce;
			d.health = health;
			return Wake(d);
		}

		static void Hit(Component target, float impulse)
		{
			// Sends the collision message straight to the object instead of going through the
			// physics step; the impulse points along y, so its length equals the number passed in.
			target.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(0, impulse, 0)));
		}

		static DestructionPointsCounter Counter(params DestructibleObject[] objects)
		{
			DestructionPointsCounter counter = Off<DestructionPointsCounter>();
			counter.destructibleObjects = objects;
			return Wake(counter);
		}

		/// <summary>
		/// FindObjectsOfType skips inactive objects, so prefabs under the inactive holder and
		/// unwoken components are left out of the count.
		/// </summary>
		static int Alive<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }

		// ---------------- score counters ----------------

		[Fact]
		public void LevelScene_TakesItsScoreFromThePointsAndTimeCounters()
		{
			CollisionDestructibleObject vase = Breakable(40);
			EnterActivator startLine = Add<EnterActivator>();
			startLine.type = DynamicObject.Type.AnyType;
			LaserDetectorsTimeCounter clock = Off<LaserDetectorsTimeCounter>();
			clock.oneTimeActivators = new Activator[] { startLine };
			clock.laserDetectors = new LaserDetector[0];
			LevelScene level = Off<LevelScene>();
			level.levelId = LevelScene.LevelID.Fly_Tower;
			level.player = Add<Player>();
			level.levelInstructionsPanel = new GameObject("Instructions");
			level.pointsCounter = Counter(vase);
			level.timeCounter = Wake(clock);
			Wake(level);

			// Space is held for exactly one step between two spans of frames; afterwards the time
			// is still zero, because the clock waits for its start line.
			StepSeconds(1f);
			ReInput.controllers.Keyboard.SetKey(KeyCode.Space, true);
			Step();
			ReInput.controllers.Keyboard.SetKey(KeyCode.Space, false);
			StepSeconds(22.5f);
			LevelProgress progress = LevelProgress.currentLevelProgress;
			Assert.True(Physics.autoSimulation);
			Assert.Equal(0, progress.timeMiliseconds);

			// Entering the start line starts the clock, so about 1.5 s later the time reads close
			// to 1500 ms and the broken vase has added its 40 points.
			startLine.SendMessage("OnTriggerEnter", Body().GetComponent<Collider>());
			Hit(vase, 1f);
			StepSeconds(1.5f);
			Assert.Equal(40, progress.points);
			Assert.InRange(progress.timeMiliseconds, 1450, 1550);
		}

		[Fact]
		public void PointsCounters_ScaleSubtractCostCountActivationsAndClampTheSum()
		{
			CollisionDestructibleObject vase = Breakable(15);
			DestructionPointsCounter broken = Counter(vase);
			broken.pointsMultiplier = 2;
			PointsCostActiveObject cost = Add<PointsCostActiveObject>();
			cost.pointsCounter = broken;
			cost.costPoints = 20;
			CountActivator zone = Add<CountActivator>();
			ActivatorPointsCounter entries = Off<ActivatorPointsCounter>();
			entries.activator = zone;
			entries.pointsPerActivation = 10;
			Wake(entries);
			CombinePointsCounter total = Add<CombinePointsCounter>();
			total.pointsCounters = new PointsCounter[] { broken, entries };
			Collider box = Body().GetComponent<Collider>();

			// The vase is worth 15 points, doubled to 30; two of the three messages are entries,
			// giving 2 × 10 = 20; the combined total is 50.
			Hit(vase, 1f);
			foreach (string message in new[] { "OnTriggerEnter", "OnTriggerExit", "OnTriggerEnter" })
			{
				zone.SendMessage(message, box);
				Step();
			}
			Assert.Equal(30f, broken.GetPoints());
			Assert.Equal(20f, entries.GetPoints());
			Assert.Equal(50f, total.GetPoints());
			// Each activation takes 20 from the destruction counter: 30 − 40 = −10, and the total
			// becomes −10 + 20 = 10.
			cost.Activate(true);
			cost.Activate(true);
			Assert.Equal(-10f, broken.GetPoints());
			Assert.Equal(10f, total.GetPoints());
			// A third activation drops the destruction counter to −30, and the total of −10 is
			// clamped to 0; the single counter itself is allowed to go negative.
			cost.Activate(true);
			Assert.Equal(0f, total.GetPoints());
		}

		[Fact]
		public void HeightActiveObjectsAndSpaceCowsCounters_FollowTheirSources()
		{
			HeightActivator tower = Add<HeightActivator>();
			HeightPointsCounter height = Add<HeightPointsCounter>();
			height.heightActivator = tower;
			height.minHeight = 1;
			height.maxHeight = 5;
			height.maxPoints = 100;
			DynamicObject block = Body();
			block.transform.position = new Vector3(0, 2.6f, 0);
			ActiveObjectsPointsCounter timed = Add<ActiveObjectsPointsCounter>();
			timed.activeObjects = new[] { Add<ActiveObject>(), Add<ActiveObject>() };
			timed.pointsPerObject = 10;
			timed.activeObjects[0].Activate(true);
			CountActivator pen = Add<CountActivator>();
			pen.targetCount = 2;
			SpaceCowsPointsCounter cows = Add<SpaceCowsPointsCounter>();
			cows.countActivator = pen;
			cows.endTime = 1;
			cows.startMultiplier = cows.endMultiplier = 4;

			tower.SendMessage("OnTriggerEnter", block.GetComponent<Collider>());
			pen.SendMessage("OnTriggerEnter", block.GetComponent<Collider>());
			StepSeconds(1f);
			// The expected 52.5 matches the top of the unit box rather than its centre: 2.6 + 0.5
			// = 3.1, and (3.1 − 1) / (5 − 1) × 100 = 52.5.
			Assert.Equal(52.5f, height.GetPoints(), 2);
			// One of the two active objects has been on for about one second at 10 points each, so
			// the value is close to 10.
			Assert.InRange(timed.GetPoints(), 9.8f, 10.2f);
			Assert.InRange(cows.GetPoints(), 1.95f, 2.05f);
			block.transform.position = new Vector3(0, 9, 0);
			Step(2);
			// At 9 the block is above maxHeight, so the points are capped at maxPoints.
			Assert.Equal(100f, height.GetPoints());
			tower.SendMessage("OnTriggerExit", block.GetComponent<Collider>());
			Step(2);
			Assert.Equal(0f, height.GetPoints());
			// With useMax the counter reports the highest value it reached, so the 100 returns
			// even though nothing is inside any more.
			height.useMax = true;
			Assert.Equal(100f, height.GetPoints());
		}

		// ---------------- breakable objects ----------------

		[Fact]
		public void CollisionDestructible_BreaksWhenHitsAboveMinForceUseUpItsHealth()
		{
			CollisionDestructibleObject vase = Off<CollisionDestructibleObject>("Vase");
			CollisionEnterObject shard = Add<CollisionEnterObject>("Shard", vase.transform);
			vase.collisionObjects = new[] { shard };
			vase.destructionParticles = Add<ParticleSystem>("Dust", vase.transform);
			vase.minForce = 10;
			vase.health = 5;
			vase.destructionPoints = 7;
			DestructionPointsCounter counter = Counter(Wake(vase));

			// The hit of 9 is below minForce and is ignored; the 12 alone does not break the vase.
			Hit(shard, 12);
			Hit(shard, 9);
			Step();
			Assert.True(vase != null);
			Hit(shard, 14);
			Step();
			// Unity's overloaded == makes a destroyed component compare equal to null once the
			// frame has ended.
			Assert.True(vase == null);
			Assert.Equal(7f, counter.GetPoints());
			ParticleSystem dust = Object.FindObjectOfType<ParticleSystem>();
			// The dust is detached from the vase and keeps playing after the vase is gone.
			Assert.True(dust.isPlaying && dust.transform.parent == null);
		}

		[Fact]
		public void ExplodingAndBeeDestructibles_HideInsteadOfDestroy_PushBodiesOnce_BreakOnlyForFiredDrones()
		{
			Physics.gravity = Vector3.zero;
			ExplodingDestructibleObject bomb = Off<ExplodingDestructibleObject>("Bomb");
			bomb.disableNotDestroy = true;
			bomb.radius = 5;
			bomb.force = 6;
			DynamicObject crate = Body();
			crate.transform.position = new Vector3(3, 0, 0);
			Add<SphereCollider>("Part", crate.transform);
			BeeDestructibleObject wall = Off<BeeDestructibleObject>("Wall");
			wall.disableNotDestroy = true;
			Wake(wall);
			// The component is disabled after waking, so the strong hit that follows must not set
			// it off.
			Wake(bomb).enabled = false;

			Hit(bomb, 100);
			Assert.True(bomb.gameObject.activeSelf);
			bomb.enabled = true;
			Hit(bomb, 1);
			Step();
			Assert.False(bomb.gameObject.activeSelf);
			// The crate is 3 units away, inside the radius of 5, and gets a velocity of 6 along
			// +x; it carries a second collider, yet it is pushed only once.
			Assert.Equal(new Vector3(6, 0, 0), crate.mainRigidbody.velocity);

			DroneBee drone = Off<DroneBee>("Drone");
			drone.gameObject.AddComponent<Rigidbody>().useGravity = false;
			drone.body = Add<BugBody>("Body", drone.transform);
			Wake(drone);
			// The same collision is sent twice; only the drone's fired flag changes between the
			// sends, and only the fired drone breaks the wall.
			Collision bump = new Collision { gameObject = drone.gameObject };
			wall.SendMessage("OnCollisionEnter", bump);
			Assert.True(wall.gameObject.activeSelf);
			drone.fired = true;
			wall.SendMessage("OnCollisionEnter", bump);
			Assert.False(wall.gameObject.activeSelf);
		}

		[Fact]
		public void DestroyFinishActivator_FinishesOnceEnoughListedObjectsAreGone()
		{
			List<GameObject> targets = new List<GameObject> { new GameObject(), new GameObject(), new GameObject() };
			DestroyFinishActivator finish = Add<DestroyFinishActivator>();
			finish.existingObjects = targets;
			finish.threshold = 2;
			int finished = 0;
			finish.onFinish = () => finished++;
			Object.Destroy(targets[0]);
			// Two steps let the deferred destroy finish and the activator see it.
			Step(2);
			Assert.Equal(0, finished);
			// The label shows destroyed objects over the threshold.
			Assert.Equal("1/2", finish.GetLabelText());
			Object.Destroy(targets[1]);
			Step(2);
			Assert.Equal(1, finished);
			Assert.Equal("2/2", finish.GetLabelText());
		}

		// ---------------- spawning ----------------

		[Fact]
		public void Dispencer_KeepsFloorOfCountAlive_SpawningEachIntervalAfterItsEffects()
		{
			Physics.gravity = Vector3.zero;
			DynamicObjectDispencer dispencer = Add<DynamicObjectDispencer>();
			dispencer.prefab = Prefab(Body("Ball"));
			// The floor of 1.5 allows one ball at first; a second ball is allowed only once
			// countIncrease has raised the count.
			dispencer.count = 1.5f;
			dispencer.countIncrease = 0.5f;
			dispencer.localSpawnPoint = Vector3.up;
			dispencer.spawnDirection = Vector3.right;
			dispencer.spawnStrength = 3;
			dispencer.spawnActiveObjectsTimeOverhead = 0.2f;
			dispencer.spawnActiveObjects = new[] { Add<ActiveObject>() };

			StepSeconds(0.2f);
			// The spawn effects start 0.2 s before the ball appears, per
			// spawnActiveObjectsTimeOverhead.
			Assert.True(dispencer.spawnActiveObjects[0].IsActivated());
			Assert.Equal(0, Alive<DynamicObject>());
			StepSeconds(0.2f);
			DynamicObject ball = Object.FindObjectOfType<DynamicObject>();
			// spawnDirection × spawnStrength = (1, 0, 0) × 3; with gravity off, the velocity stays
			// exact.
			Assert.Equal(new Vector3(3, 0, 0), ball.mainRigidbody.velocity);
			// The ball has moved at 3 units/s for at most about 0.1 s from the spawn point, so x
			// stays small.
			Assert.InRange(ball.transform.position.x, 0f, 0.3f);
			StepSeconds(0.8f);
			Assert.Equal(1, Alive<DynamicObject>());
			StepSeconds(0.3f);
			Assert.Equal(2, Alive<DynamicObject>());
			ball.Destroy();
			// isDestroyed is already true right after the call, before any frame runs.
			Assert.True(ball.isDestroyed);
			StepSeconds(0.4f);
			Assert.Equal(2, Alive<DynamicObject>());
		}

		[Fact]
		public void EnablerAndInstancer_RefillTheirChildrenToTheTarget()
		{
			DynamicObjectEnabler enabler = Off<DynamicObjectEnabler>();
			DynamicObjectInstancer instancer = Off<DynamicObjectInstancer>();
			for (int i = 0; i < 3; i++)
			{
				// Each spawner gets three inactive child bodies; none of them count as alive until
				// something activates them.
				Body().transform.SetParent(enabler.transform);
				Body().transform.SetParent(instancer.transform);
			}
			enabler.targetActiveCount = instancer.targetActiveCount = 2;
			Wake(enabler);
			Wake(instancer);
			Assert.Equal(0, Alive<DynamicObject>());
			Step();
			// Three are alive: two children switched on by the enabler plus one clone from the
			// instancer, while the instancer's own children stay inactive.
			Assert.Equal(3, Alive<DynamicObject>());
			Step(2);
			// Both spawners have now reached two: two enabled children plus two clones at the
			// scene root.
			Assert.Equal(4, Alive<DynamicObject>());
			// Removes one enabled child and one root-level clone; the enabler refills from its
			// third child and the instancer makes another clone.
			foreach (Transform parent in new[] { enabler.transform, null })
				Object.Destroy(Object.FindObjectsOfType<DynamicObject>().First(d => d.transform.parent == parent).gameObject);
			Step(2);
			Assert.Equal(4, Alive<DynamicObject>());
			Object.Destroy(Object.FindObjectsOfType<DynamicObject>().First(d => d.transform.parent == null).gameObject);
			Step(2);
			Assert.Equal(4, Alive<DynamicObject>()); // a fourth clone starts over at the first template
		}

		[Fact]
		public void PipeBackCombined_PullsAnObjectAlongThePipes_AndDestroysItAtTheEnd()
		{
			PipeBackCombined pipes = Off<PipeBackCombined>();
			Add<PipeBack>("In", pipes.transform);
			Add<PipeBack>("Out", pipes.transform).transform.localPosition = new Vector3(10, 0, 0);
			pipes.prefabs = new List<DynamicObject> { Prefab(Body("Cargo")) };
			pipes.speedMin = pipes.speedMax = 10;
			pipes.spawnIntervalMin = pipes.spawnIntervalMax = 1.5f;
			Wake(pipes);

			// With equal min and max the first spawn comes after 1.5 s, so no joint exists at 1.4
			// s.
			StepSeconds(1.4f);
			Assert.Equal(0, Alive<SpringJoint>());
			StepSeconds(0.6f);
			SpringJoint pull = Object.FindObjectOfType<SpringJoint>();
			// About 0.5 s after spawning at speed 10 the pull point is near x = 5, half of the
			// 10-unit run between the pipes.
			Assert.InRange(pull.connectedAnchor.x, 4f, 6f);
			StepSeconds(0.7f);
			// By 2.7 s the cargo would have covered 12 units, more than the 10-unit run, so it has
			// reached the end and been destroyed.
			Assert.Equal(0, Alive<DynamicObject>());
		}

		[Fact]
		public void TargetCowDispencer_SpawnsAtItsRateUpToTheCap_AndScoresSpawnedBreakables()
		{
			CollisionDestructibleObject cow = Prefab(Breakable(5));
			TargetCowDispencer dispencer = Add<TargetCowDispencer>();
			dispencer.spawnPositions = new[] { dispencer.transform };
			dispencer.spawnObject = cow.gameObject;
			dispencer.spawnRateStart = dispencer.spawnRateEnd = 2;
			dispencer.spawnDuration = 10;
			dispencer.maxSpawnCount = 2;
			// The counter is given no objects, so the 5 points below can only come from the
			// dispencer passing on the cows it spawns.
			dispencer.pointsCounter = Counter();

			// At a rate of 2 per second, one cow exists shortly after the first 0.5 s.
			StepSeconds(0.55f);
			Assert.Equal(1, Alive<CollisionDestructibleObject>());
			StepSeconds(1.5f);
			CollisionDestructibleObject[] cows = Object.FindObjectsOfType<CollisionDestructibleObject>();
			Assert.Equal(2, cows.Length);
			Hit(cows[0], 1);
			// The points are credited right away, with no frame step between the hit and the
			// check.
			Assert.Equal(5f, dispencer.pointsCounter.GetPoints());
			StepSeconds(0.55f);
			// Breaking a cow frees a slot under maxSpawnCount, and a new one appears within the
			// next spawn period.
			Assert.Equal(2, Alive<CollisionDestructibleObject>());
		}

		[Fact]
		public void SpawnActiveObject_LaunchesPrefabsOnActivation_AndDestroysTheOldestBeyondTheLimit()
		{
			Physics.gravity = Vector3.zero;
			SpawnActiveObject spawner = Add<SpawnActiveObject>();
			DynamicObject ball = Body("Ball");
			ball.allRigidbodies = new Rigidbody[0]; // as the engine stores an unassigned array
			spawner.prefabs = new[] { Prefab(ball) };
			spawner.spawnLocalDirection = Vector3.up;
			spawner.spawnStrength = 4;
			spawner.maxSpawnCount = 1;
			spawner.transform.position = new Vector3(2, 0, 0);

			// Deactivation spawns nothing.
			spawner.Activate(false);
			Assert.Equal(0, Alive<DynamicObject>());
			for (int i = 0; i < 3; i++)
				spawner.Activate(true);
			// The step lets the destroys of the two older balls take effect under maxSpawnCount 1.
			Step();
			DynamicObject[] balls = Object.FindObjectsOfType<DynamicObject>();
			Assert.Single(balls);
			// The velocity is spawnLocalDirection × spawnStrength, and the ball starts at the
			// spawner's x of 2.
			Assert.Equal(new Vector3(0, 4, 0), balls[0].mainRigidbody.velocity);
			Assert.Equal(2f, balls[0].transform.position.x);
		}

		[Fact]
		public void RandomObject_LeavesOneObjectActive_TheSameOneForTheSameSeed()
		{
			int Pick()
			{
				RandomObject random = Off<RandomObject>();
				random.objects = Enumerable.Range(0, 5).Select(i => new GameObject("Option" + i)).ToList();
				Wake(random);
				Assert.Single(random.objects, o => o.activeSelf);
				return random.objects.FindIndex(o => o.activeSelf);
			}
			int first = Pick();
			// Reseeding with 1 must reproduce the first pick, so that pick relies on the generator
			// already starting from seed 1.
			UnityEngine.Random.InitState(1);
			Assert.Equal(first, Pick());
		}

		[Fact]
		public void DynamicObject_MoveShiftsAllItsBodiesByTheMainBodysOffset()
		{
			DynamicObject cart = Off<DynamicObject>("Cart");
			cart.mainRigidbody = Add<Rigidbody>("Chassis", cart.transform);
			cart.mainRigidbody.transform.position = new Vector3(1, 0, 0);
			Rigidbody wheel = Add<Rigidbody>("Wheel", cart.transform);
			wheel.transform.position = new Vector3(1, -1, 0);
			// The main body moves from (1, 0, 0) to (4, 2, 0), an offset of (3, 2, 0), so the
			// wheel goes from (1, −1, 0) to (4, 1, 0) while the root transform stays put.
			Wake(cart).Move(new Vector3(4, 2, 0));
			Assert.Equal(new Vector3(4, 1, 0), wheel.transform.position);
			Assert.Equal(Vector3.zero, cart.transform.position);
		}
	}
}
