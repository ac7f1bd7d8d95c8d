/*
 * Drives level components through the stepped engine loop. Each test builds its objects in code,
 * delivers physics events by hand with SendMessage, and advances time with Step, StepSeconds or
 * Read. It then asserts state, points, labels, arrow positions or saved files. The static builders
 * at the top hand each test a ready object graph, and prefab roots stay inactive so that only
 * their copies run. Key presses go through Rewired's keyboard, and pictures are written under the
 * per-test data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using BugAcademy;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Cows, race laps, laser alarm, painting, off-screen arrows and radar, tutorial hints.</summary>
	public class LevelPartsTests : GameTest
	{
		// Fields set before the object wakes, as a scene holds them; objects under Prefabs() are prefabs that wake only as clones.
		static T Make<T>(Action<T> setup = null) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			// While the object is inactive, AddComponent does not start T; if setup throws, the
			// object stays inactive.
			go.SetActive(false);
			T component = go.AddComponent<T>();
			setup?.Invoke(component);
			go.SetActive(true);
			return component;
		}

		/// <summary>
		/// Children of an inactive root are inactive in the hierarchy, so a component placed under
		/// it does not run; only copies made away from this root do.
		/// </summary>
		static Transform Prefabs()
		{
			GameObject go = new GameObject("Prefabs");
			go.SetActive(false);
			return go.transform;
		}

		/// <summary>
		/// Tests deliver entries with SendMessage rather than by physics overlap, so the
		/// BoxCollider's size and position do not matter here.
		/// </summary>
		static T NewArea<T>() where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.AddComponent<BoxCollider>();
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Rigidbody, SphereCollider and BugBody are present before the Fly starts, and wings is an
		/// empty list rather than null. When a player is given, Init makes this fly that player's
		/// own bug; without one the fly belongs to nobody.
		/// </summary>
		static Fly NewFly(Player player = null)
		{
			Fly fly = Make<Fly>(f =>
			{
				f.gameObject.AddComponent<Rigidbody>();
				f.gameObject.AddComponent<SphereCollider>();
				f.body = f.gameObject.AddComponent<BugBody>();
				f.wings = new List<Wing>();
			});
			player?.Init(fly);
			return fly;
		}

		static Collider Solid(Component c) => c.GetComponent<Collider>();

		static void Key(string name, bool down) => ReInput.controllers.Keyboard.SetButton(name, down);

		/// <summary>
		/// The follow camera needs a SpringJoint because the riding tests read its springStrength
		/// before and after mounting.
		/// </summary>
		static PlayerPlayableCow CowPlayer() =>
			Make<PlayerPlayableCow>(p => p.followCamera = Make<FollowCamera>(c => c.springJoint = c.gameObject.AddComponent<SpringJoint>()));

		/// <summary>
		/// The saddle is passed out through a local because C# does not let a lambda assign an out
		/// parameter.
		/// </summary>
		static KnightCow NewKnightCow(out ThrowCow saddle)
		{
			ThrowCow seat = null;
			KnightCow knight = Make<KnightCow>(cow =>
			{
				cow.gameObject.AddComponent<Rigidbody>().useGravity = false;
				cow.gameObject.AddComponent<BoxCollider>();
				cow.dynamicObject = cow.gameObject.AddComponent<DynamicObject>();
				cow.bodyCollisionEnterObjects = new[] { cow.gameObject.AddComponent<CollisionEnterObject>() };
				cow.activeObject = Add<ActiveObject>("Lance", cow.transform);
				cow.joints = new[] { Add<HingeJoint>("LegL", cow.transform), Add<HingeJoint>("LegR", cow.transform) };
				// angles[i] is the pose for joints[i]; the swing test expects this pair on one
				// swing and swapped on the next.
				cow.angles = new[] { 30f, -30f };
				// jumpStrength 10 is the x velocity the swing test reads back; the swing test
				// steps 0.6 s, past jumpDelay 0.5, before mounting; destructionDelay 1 puts
				// removal between the 0.9 s and 1.2 s checks after a hit.
				cow.jumpStrength = 10f;
				cow.jumpDelay = 0.5f;
				cow.destructionDelay = 1f;
				seat = Add<ThrowCow>("Saddle", cow.transform);
			});
			saddle = seat;
			return knight;
		}

		/// <summary>
		/// The arrow may be null when no off-screen indicator is needed; with a parent under
		/// Prefabs() the result serves as an inactive prefab.
		/// </summary>
		static Pizza NewPizza(Transform parent, MyIndicator arrow)
		{
			return Make<Pizza>(p =>
			{
				p.transform.SetParent(parent, false);
				p.rigidbody = p.gameObject.AddComponent<Rigidbody>();
				p.gameObject.AddComponent<BoxCollider>();
				p.grabObject = p.gameObject.AddComponent<GrabObject>();
				p.offScreenTarget = p.gameObject.AddComponent<OffScreenTarget>();
				p.offScreenTarget.indicatorPrefab = arrow;
				p.dynamicObject = p.gameObject.AddComponent<DynamicObject>();
			});
		}

		/// <summary>
		/// The two colliders let the points test deliver both colliders of one cow and still expect
		/// a single score.
		/// </summary>
		static TargetCow NewTargetCow() => Make<TargetCow>(c =>
		{
			c.gameObject.AddComponent<Rigidbody>();
			c.gameObject.AddComponent<BoxCollider>();
			c.gameObject.AddComponent<SphereCollider>();
			c.gameObject.AddComponent<DynamicObject>();
		});

		/// <summary>
		/// With the default rotation the camera looks along +z from z = -10, so a target at z = -20
		/// lies behind it.
		/// </summary>
		static Camera Cam()
		{
			Camera camera = Add<Camera>();
			camera.transform.position = new Vector3(0f, 0f, -10f);
			return camera;
		}

		/// <summary>
		/// imageBase.enabled is what the arrow tests check to see whether the arrow actually draws,
		/// not just its visible flag.
		/// </summary>
		static MyIndicator Arrow(Transform prefabs)
		{
			MyIndicator arrow = Add<MyIndicator>("Arrow", prefabs);
			arrow.imageBase = Add<Image>("Base", arrow.transform);
			arrow.imageIcon = Add<Image>("Icon", arrow.transform);
			return arrow;
		}

		static OffScreenTarget Target(MyIndicator arrow, Vector3 position)
		{
			OffScreenTarget target = Add<OffScreenTarget>();
			target.indicatorPrefab = arrow;
			target.transform.position = position;
			return target;
		}

		/// <summary>
		/// The 1920 by 1080 canvas sets the edges the asserted arrow positions are measured
		/// against. The targets array is copied into a new list, so the panel's list is separate
		/// from the caller's array.
		/// </summary>
		static OffScreenIndicatorPanel Panel(bool restrictAngles, params OffScreenTarget[] targets) => Make<OffScreenIndicatorPanel>(p =>
		{
			p.canvasTransform = (RectTransform)new GameObject("Canvas", typeof(RectTransform)).transform;
			p.canvasTransform.sizeDelta = new Vector2(1920f, 1080f);
			p.mainCamera = Cam();
			p.restrictAngles = restrictAngles;
			p.alwaysActivated = true;
			p.targets = new List<OffScreenTarget>(targets);
		});

		/// <summary>
		/// The prefab stays under the inactive Prefabs root, so the only MyIndicator found under
		/// the panel is the copy made for the target.
		/// </summary>
		static MyIndicator ArrowFor(Vector3 position) => Panel(true, Target(Arrow(Prefabs()), position)).GetComponentInChildren<MyIndicator>();

		/// <summary>
		/// The hint tests read 100 and -100 as the anchored y once the panel has slid in or out.
		/// </summary>
		static TutorialPanel Hints() => Make<TutorialPanel>(p =>
		{
			p.rectTransform = (RectTransform)new GameObject("Hint", typeof(RectTransform)).transform;
			p.text = Add<TextMeshProUGUI>();
			p.positionYShow = 100f;
			p.positionYHide = -100f;
		});

		/// <summary>
		/// The mesh spans x -1 to 1 and y 2 to 3, which is 2 wide and 1 high. For textureHeight 8
		/// the painting test expects a 16 by 8 render texture, twice as wide as high like the mesh.
		/// It also expects orthographic size 0.5, half the height, and a camera centred at y 2.5.
		/// </summary>
		static PaintingCanvas Canvas(int textureHeight) => Make<PaintingCanvas>(c =>
		{
			c.meshRenderer = c.gameObject.AddComponent<MeshRenderer>();
			c.meshRenderer.sharedMaterial = new Material(new Shader());
			c.meshCollider = c.gameObject.AddComponent<MeshCollider>();
			c.meshCollider.sharedMesh = new Mesh { vertices = new[] { new Vector3(-1f, 2f, 0f), new Vector3(1f, 3f, 0f) } };
			c.textureHeight = textureHeight;
		});

		/// <summary>
		/// With activationThreshold 0.1 the comparison tests expect the door off at values 1/3 and
		/// 2/3 and on at 0.
		/// </summary>
		static TextureComparisonActivator Comparison(PaintingCanvas canvas) => Make<TextureComparisonActivator>(t =>
		{
			t.shader = new ComputeShader();
			t.paintingCanvas = canvas;
			t.compareTexture = new Texture2D(8, 8);
			t.activationThreshold = 0.1f;
			t.activeObject = Add<ActiveObject>("Door");
		});

		/// <summary>Stands in for the compute shader's output: the histogram words (r, g, b, unused) the GPU leaves in the shared buffer.</summary>
		static void GpuWrites(TextureComparisonActivator comparison, uint r, uint g, uint b, uint unused = 0)
		{
			// The 256 words form 64 groups of four, each holding the same r, g, b and fourth word.
			// shaderBuffer is private, so reflection reaches it.
			uint[] words = new uint[256];
			for (int i = 0; i < words.Length; i += 4)
				(words[i], words[i + 1], words[i + 2], words[i + 3]) = (r, g, b, unused);
			FieldInfo buffer = typeof(TextureComparisonActivator).GetField("shaderBuffer", BindingFlags.Instance | BindingFlags.NonPublic);
			((ComputeBuffer)buffer.GetValue(comparison)).SetData(words);
		}

		/// <summary>
		/// Durations alternate starting with a lit phase: even indices are on and odd ones off, so
		/// Laser(beam, 2, 3) is lit 2 s, then dark 3 s.
		/// </summary>
		static LaserDetector Laser(BugDetectArea beam, params float[] onOff) => Make<LaserDetector>(l =>
		{
			l.detectAreas = new[] { beam };
			l.timings = onOff.Select((d, i) => new LaserDetector.Timing { state = i % 2 == 0, duration = d }).ToArray();
		});

		/// <summary>
		/// The fly is a Player's own bug. The gate accepts any DynamicObject type and becomes the
		/// one-time activator the laser counters are given.
		/// </summary>
		static LaserDetector LaserRoom(out Collider bug, out EnterActivator gate, params float[] onOff)
		{
			bug = Solid(NewFly(Add<Player>()));
			gate = NewArea<EnterActivator>();
			gate.type = DynamicObject.Type.AnyType;
			return Laser(NewArea<BugDetectArea>(), onOff);
		}

		/// <summary>
		/// Each frame advances deltaTime seconds and reads the counter, and only the last reading
		/// is returned. Reading every frame matters: the laser points test expects catches made
		/// before any read to be ignored.
		/// </summary>
		static float Read(Func<float> counter, int frames, float deltaTime = 0.1f)
		{
			float value = 0f;
			for (int i = 0; i < frames; i++)
			{
				Step(1, deltaTime);
				value = counter();
			}
			return value;
		}

		/// <summary>
		/// HOME points at the test's data path and XDG_CONFIG_HOME is cleared, so saved pictures
		/// land where Saved looks. Both variables are restored even if action throws.
		/// </summary>
		void WithPicturesInDataPath(Action action)
		{
			string home = Environment.GetEnvironmentVariable("HOME"), xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			Environment.SetEnvironmentVariable("HOME", dataPath);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
			try { action(); }
			finally
			{
				Environment.SetEnvironmentVariable("HOME", home);
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", xdg);
			}
		}

		/// <summary>
		/// Matches every file of the given name with any suffix after an underscore.
		/// Directory.GetFiles throws if the folder was never created, so call this only after a
		/// save.
		/// </summary>
		string[] Saved(string name) => Directory.GetFiles(Path.Combine(dataPath, "Pictures", "Bug Academy"), name + "_*.png");

		[Fact]
		public void HungryCowEatsTheDeliveredPizzaScoresAndANewCowAndPizzaAppear()
		{
			Transform prefabs = Prefabs();
			MyIndicator arrow = Arrow(prefabs);
			GameObject cowPrefab = new GameObject("Cow");
			cowPrefab.transform.SetParent(prefabs, false);
			DynamicObject cowBody = cowPrefab.AddComponent<DynamicObject>();
			cowPrefab.AddComponent<Rigidbody>();
			cowPrefab.AddComponent<OffScreenTarget>().indicatorPrefab = arrow;
			HungryCow head = Add<HungryCow>("Head", cowPrefab.transform);
			head.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			head.grabRigidbodies = new[] { head.gameObject.AddComponent<Rigidbody>() };
			head.normalActivator = Add<EnterActivator>("Normal", cowPrefab.transform);
			head.hungryActivator = Add<EnterActivator>("Hungry", cowPrefab.transform);
			head.offScreenTarget = cowPrefab.GetComponent<OffScreenTarget>();
			head.hingeJoints = new[] { cowPrefab.AddComponent<HingeJoint>() };
			head.cowDynamicObject = cowBody;
			head.eatingParticles = Add<ParticleSystem>("Crumbs", cowPrefab.transform);
			head.eatingDuration = 2f;
			Pizza pizzaPrefab = NewPizza(prefabs, arrow);
			OffScreenIndicatorPanel panel = Panel(true);
			// With one cow at a time and one spawn position, exactly one cow exists after the
			// first step, made from the inactive prefab.
			HungryCowsPointsCounter counter = Make<HungryCowsPointsCounter>(c =>
			{
				c.hungryCowsAtOnce = 1; c.cowPrefab = cowPrefab;
				c.cowSpawnPositions = new List<Vector3> { new Vector3(5f, 0f, 0f) };
				c.cowOffScreenIndicatorPanel = panel; c.pizzaPrefab = pizzaPrefab; c.pizzaOffScreenIndicatorPanel = panel;
				c.pizzaGrabActivators = new GrabActivator[0]; c.pizzaSpawnTransform = c.transform;
			});
			Step();
			HungryCow cow = Assert.Single(UnityEngine.Object.FindObjectsOfType<HungryCow>());
			Assert.Equal(HungryCow.State.Hungry, cow.state);
			// A hungry cow has its hungry activator on, its normal activator off, and its hinge
			// spring in use.
			Assert.True(cow.hungryActivator.enabled && !cow.normalActivator.enabled && cow.hingeJoints[0].useSpring);

			Pizza pizza = NewPizza(null, arrow);
			// Delivery starts eating: the pizza is marked taken and its arrow is switched off. It
			// is tied to the head by a SpringJoint, one point is scored, and a new cow and pizza
			// appear, so two of each are live.
			cow.SendMessage("OnTriggerEnter", Solid(pizza));

			Assert.Equal(HungryCow.State.Eating, cow.state);
			Assert.True(pizza.taken && !pizza.offScreenTarget.enabled && cow.eatingParticles.isPlaying);
			Assert.Same(pizza.rigidbody, cow.GetComponent<SpringJoint>().connectedBody);
			Assert.Equal(1f, counter.GetPoints());
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<HungryCow>().Length);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Pizza>().Length);
			// Past eatingDuration 2, both the eaten cow and its pizza compare equal to null.
			StepSeconds(2.2f);
			Assert.True(cow == null && pizza == null);
		}

		[Fact]
		public void HungryCowTakesOnlyAFreeSolidPizzaWhileHungry()
		{
			HungryCow cow = Make<HungryCow>(c =>
			{
				c.normalActivator = Add<EnterActivator>(); c.hungryActivator = Add<EnterActivator>(); c.offScreenTarget = Add<OffScreenTarget>();
				c.hingeJoints = new HingeJoint[0]; c.grabRigidbodies = new Rigidbody[0]; c.eatingParticles = Add<ParticleSystem>();
			});
			int eaten = 0;
			cow.onEat = c => eaten++;
			Pizza pizza = NewPizza(null, null);
			// Three rejections in turn: the cow is not hungry, the pizza's collider is a trigger,
			// or the pizza is already taken. None calls onEat, and the state stays Hungry.
			cow.state = HungryCow.State.NotHungry;
			cow.SendMessage("OnTriggerEnter", Solid(pizza));
			cow.state = HungryCow.State.Hungry;
			Solid(pizza).isTrigger = true;
			cow.SendMessage("OnTriggerEnter", Solid(pizza));
			Solid(pizza).isTrigger = false;
			pizza.taken = true;
			cow.SendMessage("OnTriggerEnter", Solid(pizza));
			Assert.Equal(0, eaten);
			Assert.Equal(HungryCow.State.Hungry, cow.state);
		}

		[Fact]
		public void TargetCowDeliveredIntoTheAreaIsDestroyed_ScoredOnce_AndCountedForTheFinish()
		{
			TargetCowArea area = NewArea<TargetCowArea>();
			TargetCowPointsCounter counter = Make<TargetCowPointsCounter>(c =>
			{
				c.targetCowAreas = new[] { area };
				c.pointsPerCow = 5f;
			});
			TargetCowFinishActivator finish = Make<TargetCowFinishActivator>(f =>
			{
				f.targetCowArea = area; f.max = 2f;
			});
			TargetCow cow = NewTargetCow();
			foreach (Collider part in cow.GetComponents<Collider>())
				area.SendMessage("OnTriggerEnter", part);
			// Unity's Destroy takes effect at the end of the frame, so a step passes before the
			// cow reads as null.
			Step();
			Assert.True(cow == null);
			Assert.Equal(5f, counter.GetPoints());
			Assert.Equal("1/2", finish.GetLabelText());
		}

		[Fact]
		public void TargetCowFinishCountsSolidCowsCappedAndFinishesASecondAfterTheLast()
		{
			TargetCowArea area = NewArea<TargetCowArea>();
			TargetCowFinishActivator finish = Make<TargetCowFinishActivator>(f =>
			{
				f.targetCowArea = area; f.max = 2f;
			});
			int finished = 0;
			finish.onFinish = () => finished++;
			TargetCow floating = NewTargetCow();
			// A cow with a trigger collider is not counted, and three solid cows still show 2/2
			// because the label is capped at max. onFinish comes between 0.9 and 1.1 s after the
			// cap is reached.
			Solid(floating).isTrigger = true;
			area.SendMessage("OnTriggerEnter", Solid(floating));
			area.SendMessage("OnTriggerEnter", Solid(NewTargetCow()));
			Assert.Equal("1/2", finish.GetLabelText());
			area.SendMessage("OnTriggerEnter", Solid(NewTargetCow()));
			area.SendMessage("OnTriggerEnter", Solid(NewTargetCow()));
			Assert.Equal("2/2", finish.GetLabelText());
			StepSeconds(0.9f);
			Assert.Equal(0, finished);
			StepSeconds(0.2f);
			Assert.True(finished > 0);
		}

		[Fact]
		public void MainBugMountsTheKnightCowAndTheSwingKeyPosesJumpsAndActivatesIt()
		{
			PlayerPlayableCow player = CowPlayer();
			Fly bug = NewFly(player);
			KnightCow cow = NewKnightCow(out ThrowCow saddle);
			StepSeconds(0.6f);
			// Mounting through the saddle makes this cow the player's cow and drops the follow
			// camera's spring strength to 0.
			saddle.SendMessage("OnCollisionEnter", new Collision(Solid(bug), Vector3.zero));
			Assert.Same(cow, player.cow);
			Assert.Equal(0f, player.followCamera.springStrength);

			// Holding D and Space swings: within three frames the legs take 30 and -30 and the
			// lance activates. The body moves at jumpStrength 10 along x, and the camera spring
			// returns to between 0.001 and 0.1.
			Key("D", true);
			Key("Space", true);
			Step(3);
			Assert.Equal(new[] { 30f, -30f }, cow.joints.Select(j => j.spring.targetPosition));
			Assert.True(cow.joints.All(j => j.useSpring) && cow.activeObject.IsActivated());
			Assert.Equal(10f, cow.dynamicObject.mainRigidbody.velocity.x, 3);
			Assert.Equal(BugBody.State.Normal, bug.body.state);
			Assert.InRange(player.followCamera.springStrength, 0.001f, 0.1f);

			// Space is released for one frame so the next press counts as a new one; that second
			// swing swaps the angles and again sets x velocity 10.
			Key("Space", false);
			Step();
			Key("Space", true);
			Step(3);
			Assert.Equal(new[] { -30f, 30f }, cow.joints.Select(j => j.spring.targetPosition));
			Assert.Equal(10f, cow.dynamicObject.mainRigidbody.velocity.x, 3);
		}

		[Fact]
		public void KnightCowHitWhileDrivenEndsTheRideAndBugInputReturnsASecondLater()
		{
			PlayerPlayableCow player = CowPlayer();
			Fly bug = NewFly(player);
			KnightCow cow = NewKnightCow(out ThrowCow saddle);
			Collider ground = Add<BoxCollider>("Ground");
			// A hit while no one rides is ignored: the cow is still there 1.5 s later.
			cow.SendMessage("OnCollisionEnter", new Collision(ground, Vector3.up));
			StepSeconds(1.5f);
			Assert.False(cow == null);

			saddle.SendMessage("OnCollisionEnter", new Collision(Solid(bug), Vector3.zero));
			Key("Space", true);
			// With the bug mounted and Space held, a hit starts removal. The cow is still there
			// after about 0.9 s and gone by about 1.2 s, and the player's cow then reads as null.
			cow.SendMessage("OnCollisionEnter", new Collision(ground, Vector3.up));
			StepSeconds(0.9f);
			Assert.False(cow == null);
			StepSeconds(0.3f);
			Assert.True(cow == null);
			Assert.True(player.cow == null);
			// The bug's body is still Normal about 1.8 s after the hit and Happy by about 2.4 s.
			StepSeconds(0.6f);
			Assert.Equal(BugBody.State.Normal, bug.body.state);
			StepSeconds(0.6f);
			Assert.Equal(BugBody.State.Happy, bug.body.state);
		}

		[Fact]
		public void ThrowCowIsTakenOnlyBySolidMainBugOfAFreeCowPlayer()
		{
			Player plain = Add<Player>();
			Fly plainBug = NewFly(plain);
			Fly stray = NewFly();
			PlayerPlayableCow player = CowPlayer();
			Fly bug = NewFly(player);
			KnightCow first = NewKnightCow(out ThrowCow firstSaddle);
			KnightCow second = NewKnightCow(out ThrowCow secondSaddle);

			// Three rejections: the bug of a plain Player, a fly with no player, and the cow
			// player's own bug while its collider is a trigger. None sets the saddle's player.
			firstSaddle.SendMessage("OnCollisionEnter", new Collision(Solid(plainBug), Vector3.zero));
			firstSaddle.SendMessage("OnCollisionEnter", new Collision(Solid(stray), Vector3.zero));
			Solid(bug).isTrigger = true;
			firstSaddle.SendMessage("OnTriggerEnter", Solid(bug));
			Assert.Null(firstSaddle.player);

			Solid(bug).isTrigger = false;
			// Once the player rides the first cow it is no longer free, so the second saddle
			// ignores the same bug.
			firstSaddle.SendMessage("OnTriggerEnter", Solid(bug));
			secondSaddle.SendMessage("OnTriggerEnter", Solid(bug));
			Assert.Same(first, player.cow);
			Assert.Null(second.player);
		}

		// race
		[Fact]
		public void RaceCountsLapsThroughCheckpointsInOrderAndFinishesAfterTheLast()
		{
			Collider bug = Solid(NewFly(Add<Player>()));
			CheckpointArea[] checkpoints = Enumerable.Range(0, 3).Select(i => NewArea<CheckpointArea>()).ToArray();
			RaceFinishActivator race = Make<RaceFinishActivator>(r =>
			{
				r.checkpointAreas = checkpoints; r.lapsCount = 2;
			});
			int finished = 0;
			race.onFinish = () => finished++;
			// Only the first checkpoint starts active; each entry in order switches the active one
			// forward.
			Assert.Equal(new[] { true, false, false }, checkpoints.Select(c => c.gameObject.activeSelf));

			// Entering checkpoint 2 out of order changes nothing. Returning to checkpoint 0 after
			// 1 and 2 moves the label from 1/2 to 2/2, and the next full round fires onFinish once
			// while the label stays 2/2.
			checkpoints[0].SendMessage("OnTriggerEnter", bug);
			checkpoints[2].SendMessage("OnTriggerEnter", bug);
			Assert.Equal(new[] { false, true, false }, checkpoints.Select(c => c.gameObject.activeSelf));
			Assert.Equal("1/2", race.GetLabelText());
			foreach (int i in new[] { 1, 2, 0, 1, 2 })
				checkpoints[i].SendMessage("OnTriggerEnter", bug);
			Assert.Equal(0, finished);
			Assert.Equal("2/2", race.GetLabelText());
			checkpoints[0].SendMessage("OnTriggerEnter", bug);
			Assert.Equal(1, finished);
			Assert.Equal("2/2", race.GetLabelText());
		}

		// laser alarm
		[Fact]
		public void LaserBeamCatchesTheMainBugPenalisesAndSwitchesOffThenFollowsItsTimetable()
		{
			LaserDetector laser = LaserRoom(out Collider bug, out _, 2f, 1f);
			BugDetectArea beam = laser.detectAreas[0];
			ActiveObject siren = laser.alarmActiveObject = Add<ActiveObject>("Siren");
			LaserDetectorsPointsCounter counter = Make<LaserDetectorsPointsCounter>(c =>
			{
				c.oneTimeActivators = new Activator[0];
				c.laserDetectors = new[] { laser };
				c.laserDetectorPenalty = 10f; c.startingPoints = 100f;
			});
			Assert.Equal(100f, Read(counter.GetPoints, 1));

			// Two entries in the same moment cost one penalty: 100 falls to 90, the siren starts,
			// and the beam switches off.
			beam.SendMessage("OnTriggerEnter", bug);
			beam.SendMessage("OnTriggerEnter", bug);
			Assert.Equal(90f, counter.GetPoints());
			Assert.True(siren.IsActivated());
			Assert.False(beam.gameObject.activeSelf);
			// Counting from the catch, in 0.1 s frames: dark at 0.9 s, lit at 1.1 s, dark at 2.4
			// s, lit at 3.1 s. No further points are lost meanwhile.
			Read(counter.GetPoints, 9);
			Assert.False(beam.gameObject.activeSelf);
			Read(counter.GetPoints, 2);
			Assert.True(beam.gameObject.activeSelf);
			Read(counter.GetPoints, 13);
			Assert.False(beam.gameObject.activeSelf);
			Assert.Equal(90f, Read(counter.GetPoints, 7));
			Assert.True(beam.gameObject.activeSelf);
		}

		[Theory]
		[InlineData(2f, 3f, 0f, 2f, true)]
		[InlineData(2f, 3f, 0f, 2.5f, false)]
		[InlineData(2f, 3f, 0f, 5f, true)]
		[InlineData(2f, 3f, 1f, 0.5f, false)]
		[InlineData(0f, 0f, 0f, 2.5f, true)]
		public void LaserTimetableCyclesWithShiftAndBoundariesBelongToTheEarlierPhase(float on, float off, float shift, float seconds, bool lit)
		{
			BugDetectArea beam = NewArea<BugDetectArea>();
			// With on 2 and off 3 the cycle is 5 s: at 2 s the beam is still lit, at 2.5 s it is
			// dark, and at 5 s the cycle restarts lit. With shift 1, 0.5 s reads as 0.5 - 1
			// wrapped to 4.5 s, which is dark. Zero durations leave the beam lit.
			Laser(beam, on, off).timingsShift = shift;
			Step((int)(seconds / 0.5f), 0.5f);
			Assert.Equal(lit, beam.gameObject.activeSelf);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CheckpointAndLaserBeamAnswerOnlyTheMainBugsSolidBody(bool laser)
		{
			Player player = Add<Player>();
			Fly bug = NewFly(player), follower = NewFly();
			player.AddBug(follower);
			int reports = 0;
			Component area = laser ? NewArea<BugDetectArea>() : NewArea<CheckpointArea>();
			if (area is BugDetectArea beam)
				Laser(beam).onDetected = (l, b) => reports++;
			else
				((CheckpointArea)area).onEnter = c => reports++;
			// Ignored: a follower added to the player, a fly with no player, and the main bug
			// while its collider is a trigger. Only the main bug's solid collider reports, once.
			area.SendMessage("OnTriggerEnter", Solid(follower));
			area.SendMessage("OnTriggerEnter", Solid(NewFly()));
			Solid(bug).isTrigger = true;
			area.SendMessage("OnTriggerEnter", Solid(bug));
			Assert.Equal(0, reports);
			Solid(bug).isTrigger = false;
			area.SendMessage("OnTriggerEnter", Solid(bug));
			Assert.Equal(1, reports);
		}

		[Fact]
		public void LaserPointsIgnoreCatchesBeforeTheFirstReadThenDrainOnceStartedNeverBelowZero()
		{
			LaserDetector laser = LaserRoom(out Collider bug, out EnterActivator gate);
			LaserDetectorsPointsCounter counter = Make<LaserDetectorsPointsCounter>(c =>
			{
				c.oneTimeActivators = new Activator[] { gate };
				c.laserDetectors = new[] { laser };
				c.laserDetectorPenalty = 10f; c.startingPoints = 20f; c.pointsDecrease = 5f;
			});
			// A catch before the gate leaves points at 20. After the gate, 1 s at pointsDecrease 5
			// gives 15; 4 s more would give -5, held at 0.
			laser.detectAreas[0].SendMessage("OnTriggerEnter", bug);
			Assert.Equal(20f, Read(counter.GetPoints, 10));
			gate.SendMessage("OnTriggerEnter", bug);
			Assert.Equal(15f, Read(counter.GetPoints, 10), 3);
			Assert.Equal(0f, Read(counter.GetPoints, 40));
		}

		[Theory]
		[InlineData(true, 6f)]
		[InlineData(false, 5f)]
		public void LaserTimeAddsThePenaltyAndRunsOnceStarted(bool catchStartsTime, float afterCatch)
		{
			LaserDetector laser = LaserRoom(out Collider bug, out EnterActivator gate);
			LaserDetectorsTimeCounter counter = Make<LaserDetectorsTimeCounter>(c =>
			{
				c.oneTimeActivators = new Activator[] { gate };
				c.laserDetectors = new[] { laser };
				c.laserDetectorPenalty = 5f; c.laserDetectorStartsTime = catchStartsTime;
			});
			Assert.Equal(0f, Read(counter.GetTime, 5));
			// With catchStartsTime the catch adds 5 and starts the clock, so 1 s later it reads 6.
			// Without it the catch adds 5 and the clock waits for the gate. Either way the gate
			// plus 1 s adds one more.
			laser.detectAreas[0].SendMessage("OnTriggerEnter", bug);
			Assert.Equal(afterCatch, Read(counter.GetTime, 10), 3);
			gate.SendMessage("OnTriggerEnter", bug);
			Assert.Equal(afterCatch + 1f, Read(counter.GetTime, 10), 3);
		}

		// painting
		[Fact]
		public void PaintingCameraFramesTheCanvasAndTheComparisonScoresAndActivates()
		{
			PaintingCanvas canvas = Canvas(8);
			// The PaintingCamera renders into the canvas's render texture, and the canvas material
			// shows that texture as _MainTex.
			Camera camera = Make<PaintingCamera>(c => c.paintingCanvas = canvas).GetComponent<Camera>();
			Assert.Same(canvas.renderTexture, camera.targetTexture);
			Assert.Equal((16, 8), (canvas.renderTexture.width, canvas.renderTexture.height));
			Assert.Same(canvas.renderTexture, canvas.meshRenderer.material.GetTexture("_MainTex"));
			Assert.True(camera.orthographic);
			Assert.Equal(0.5f, camera.orthographicSize);
			Assert.Equal(new Vector3(0f, 2.5f, -60f), camera.transform.position);

			TextureComparisonActivator comparison = Comparison(canvas);
			PaintingPointsCounter points = Make<PaintingPointsCounter>(p =>
			{
				p.textureComparison = comparison; p.minValue = 1f; p.maxValue = 0f; p.maxPoints = 100f;
			});
			// minValue 1 and maxValue 0 run the scale backward, so a lower comparison value earns
			// more points. Points read 0 before any frame and the full 100 after two, when the
			// door activates.
			Assert.Equal(0f, points.GetPoints());
			Assert.Equal(100f, Read(points.GetPoints, 2));
			Assert.True(comparison.activeObject.IsActivated());
		}

		[Fact]
		public void ComparisonIsTheMeanChannelDifferenceOfTheReadHistogramsResampledAfterAnInterval()
		{
			TextureComparisonActivator comparison = Comparison(Canvas(8));
			float Value() => comparison.comparisonValue;
			GpuWrites(comparison, 0, 0, 0);
			Value();
			Step();
			// 255 in the red words only gives a mean channel difference of (1 + 0 + 0) / 3 = 1/3;
			// the fourth word, 12345, does not enter it. 1/3 is above the 0.1 threshold, so the
			// door stays off.
			GpuWrites(comparison, 255, 0, 0, 12345);
			Assert.Equal(1f / 3f, Read(Value, 2, 0.05f), 4);
			Assert.False(comparison.activeObject.IsActivated());

			// New zeros do not show at once: after four more 0.05 s frames the value is still 1/3,
			// and only after six more is it 0. At 0 the door activates.
			GpuWrites(comparison, 0, 0, 0);
			Assert.Equal(1f / 3f, Read(Value, 4, 0.05f), 4);
			Assert.Equal(0f, Read(Value, 6, 0.05f));
			Assert.True(comparison.activeObject.IsActivated());

			// A new compare texture leads to a fresh reading: green and blue at 255 give (0 + 1 +
			// 1) / 3 = 2/3 within two frames, and the door turns off.
			comparison.SetCompareTexture(new Texture2D(8, 8));
			GpuWrites(comparison, 0, 255, 255);
			Assert.Equal(2f / 3f, Read(Value, 2, 0.05f), 4);
			Assert.False(comparison.activeObject.IsActivated());
		}

		[Fact]
		public void SavingThePaintingWritesARealPngOfTheCanvasAndShowsItsPath()
		{
			TutorialPanel hints = Hints();
			PaintingCanvas canvas = Canvas(2);
			Texture2D painted = new Texture2D(4, 2);
			// Texture2D rows count up from the bottom while PNG stores the top row first, so pixel
			// (0, 1) of a 2-high texture is in PNG's first row.
			painted.SetPixel(0, 1, Color.red);
			Graphics.Blit(painted, canvas.renderTexture);
			SaveTextureActiveObject save = Add<SaveTextureActiveObject>();
			save.paintingCanvas = canvas;
			WithPicturesInDataPath(() => save.Activate(true));

			string file = Assert.Single(Saved("painting"));
			byte[] png = File.ReadAllBytes(file);
			// PNG signature first, then at offset 16 the IHDR width and height as big-endian 4 and
			// 2, twice as wide as high like the canvas mesh.
			Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4));
			Assert.Equal(new byte[] { 0, 0, 0, 4, 0, 0, 0, 2 }, png.Skip(16).Take(8));
			// IDAT follows the 8-byte signature and the 25-byte IHDR chunk, so its length sits at
			// 33 and its zlib data starts at 41, after the 4-byte type.
			int idatLength = (png[33] << 24) | (png[34] << 16) | (png[35] << 8) | png[36];
			using (ZLibStream z = new ZLibStream(new MemoryStream(png, 41, idatLength), CompressionMode.Decompress))
			{
				byte[] topRow = new byte[7];
				z.ReadExactly(topRow);
				// The first byte is the row's filter type, 0 (none); next comes 255 from the red
				// pixel, then zeros.
				Assert.Equal(new byte[] { 0, 255, 0, 0, 0, 0, 0 }, topRow);
			}
			Assert.Equal("Picture saved:\n" + file, hints.text.text);
		}

		[Fact]
		public void PictureIsSavedOnlyOnSwitchOnNeverOverwrittenAndACameraSavesADiploma()
		{
			Hints();
			SaveTextureActiveObject save = Add<SaveTextureActiveObject>();
			save.paintingCanvas = Canvas(2);
			Camera camera = Add<Camera>();
			camera.targetTexture = new RenderTexture(8, 4, 0);
			SaveTextureActiveObject diploma = Add<SaveTextureActiveObject>();
			diploma.camera = camera;
			WithPicturesInDataPath(() =>
			{
				// A second switch-on while already on saves nothing. Switching off and on again
				// saves another painting beside the first instead of replacing it.
				save.Activate(true);
				save.Activate(true);
				Assert.Single(Saved("painting"));
				save.Activate(false);
				save.Activate(true);
				// Given a camera instead of a canvas, the object saves one file under the diploma
				// name.
				diploma.Activate(true);
			});
			Assert.Equal(2, Saved("painting").Length);
			Assert.Single(Saved("diploma"));
		}

		// off-screen arrows and radar
		[Fact]
		public void OffScreenTargetGetsAnEdgeArrowThatHidesOnceTheTargetIsInView()
		{
			MyIndicator arrow = ArrowFor(new Vector3(30f, 0f, 0f));
			Step(20);
			Assert.True(arrow.visible && arrow.isReallyVisible && arrow.imageBase.enabled);
			// The arrow sits on the right edge at x 888, level with the target at y 0, and points
			// along 0 degrees.
			Assert.Equal(888f, arrow.transform.localPosition.x, 2);
			Assert.Equal(0f, arrow.transform.localPosition.y, 2);
			Assert.Equal(0f, Mathf.DeltaAngle(0f, arrow.transform.eulerAngles.z), 2);

			// At (1, 1, 0) the target is in view; 40 frames later the arrow is hidden and its base
			// image off.
			arrow.target.transform.position = new Vector3(1f, 1f, 0f);
			Step(40);
			Assert.False(arrow.visible || arrow.isReallyVisible || arrow.imageBase.enabled);
		}

		[Theory]
		[InlineData(0f, 30f, 0f, 0f, 499.5f, 90f)]
		[InlineData(-30f, 0f, 0f, -888f, 0f, 180f)]
		[InlineData(30f, 0f, -20f, 888f, 0f, 0f)]
		public void ArrowSitsOnTheEdgeTowardTheTargetAlsoBehindTheCamera(float x, float y, float z, float edgeX, float edgeY, float angle)
		{
			// A target above puts the arrow on the top edge at y 499.5, pointing 90 degrees; one
			// to the left puts it at x -888, pointing 180. A target at x 30 behind the camera, at
			// z -20, still gets the right-edge arrow at 0 degrees.
			MyIndicator arrow = ArrowFor(new Vector3(x, y, z));
			Step();
			Assert.True(arrow.visible);
			Assert.Equal(edgeX, arrow.transform.localPosition.x, 2);
			Assert.Equal(edgeY, arrow.transform.localPosition.y, 2);
			Assert.Equal(0f, Mathf.DeltaAngle(angle, arrow.transform.eulerAngles.z), 2);
		}

		[Fact]
		public void ArrowHidesForADisabledDisabledThisFrameOrInactiveTarget()
		{
			MyIndicator arrow = ArrowFor(new Vector3(30f, 0f, 0f));
			OffScreenTarget target = arrow.target;
			Step();
			// Setting disable hides the arrow on the next step, and it is back within two more. A
			// disabled OffScreenTarget or an inactive target object hides it as well.
			target.disable = true;
			Step();
			Assert.False(arrow.visible);
			Step(2);
			Assert.True(arrow.visible);
			target.enabled = false;
			Step();
			Assert.False(arrow.visible);
			target.enabled = true;
			target.gameObject.SetActive(false);
			Step();
			Assert.False(arrow.visible);
		}

		[Theory]
		[InlineData(true, new[] { true, false, true })]
		[InlineData(false, new[] { true, true, true })]
		public void OneArrowPerDirectionBucketWrappingAroundZero(bool restrictAngles, bool[] shown)
		{
			MyIndicator prefab = Arrow(Prefabs());
			// Targets at -4.5 and 2 degrees lie 6.5 degrees apart across zero. With restrictAngles
			// the one at 2 gets no visible arrow, because the bucket wraps past zero; the one at
			// 170 keeps its own. Without the restriction all three show.
			OffScreenTarget[] targets = new[] { -4.5f, 2f, 170f }
				.Select(a => Target(prefab, new Vector3(60f * Mathf.Cos(a * Mathf.Deg2Rad), 60f * Mathf.Sin(a * Mathf.Deg2Rad), 0f))).ToArray();
			OffScreenIndicatorPanel panel = Panel(restrictAngles, targets);
			Step();
			MyIndicator[] arrows = panel.GetComponentsInChildren<MyIndicator>();
			Assert.Equal(shown, targets.Select(t => arrows.Single(a => a.target == t).visible));
		}

		[Fact]
		public void ArrowOfADestroyedTargetFadesThenIsRemoved()
		{
			MyIndicator arrow = ArrowFor(new Vector3(30f, 0f, 0f));
			GameObject arrowObject = arrow.gameObject;
			Step(20);
			UnityEngine.Object.Destroy(arrow.target.gameObject);
			// Two steps after the target is destroyed the arrow object still exists but is not
			// visible; 40 frames later its object is gone.
			Step(2);
			Assert.False(arrow == null || arrow.visible);
			Step(40);
			Assert.True(arrowObject == null);
		}

		[Fact]
		public void RadarMapsObjectsIntoItsRectAndHoldsOutsidersAtTheEdge()
		{
			GameObject dot = new GameObject("Dot");
			dot.transform.SetParent(Prefabs(), false);
			GameObject near = new GameObject("Near"), far = new GameObject("Far");
			near.transform.position = new Vector3(25f, 25f, 0f);
			far.transform.position = new Vector3(200f, -10f, 0f);
			Radar radar = Make<Radar>(r =>
			{
				r.objects = new List<GameObject> { near, far };
				r.prefab = dot; r.worldRect = new Rect(0f, 0f, 100f, 50f); r.radarRect = new Rect(-50f, -25f, 100f, 50f);
			});
			Step();
			// The world rect (0, 0, 100, 50) maps onto the radar rect starting at (-50, -25), so
			// (25, 25) goes to (-25, 0). Far, at (200, -10), is held at the world corner (100, 0),
			// which maps to (50, -25). Moving near to (75, 0) puts its dot at (25, -25).
			Assert.Equal(new Vector3(-25f, 0f, 0f), radar.transform.GetChild(0).localPosition);
			Assert.Equal(new Vector3(50f, -25f, 0f), radar.transform.GetChild(1).localPosition);
			near.transform.position = new Vector3(75f, 0f, 0f);
			Step();
			Assert.Equal(new Vector3(25f, -25f, 0f), radar.transform.GetChild(0).localPosition);
		}

		// tutorial hints
		[Fact]
		public void TutorialAreaShowsTheLocalizedHintWhileTheMainBugIsInside()
		{
			TutorialPanel hints = Hints();
			TutorialArea area = NewArea<TutorialArea>();
			area.textId = LocalizationManager.TextId.Level_Fly_Tutorial;
			Collider bug = Solid(NewFly(Add<Player>()));
			area.SendMessage("OnTriggerEnter", bug);
			// After 0.6 s the panel shows the English text for Level_Fly_Tutorial at y 100; after
			// leaving, 0.6 s brings it back to -100.
			StepSeconds(0.6f);
			Assert.True(hints.visible);
			Assert.Equal("Flying Lessons", hints.text.text);
			Assert.Equal(100f, hints.rectTransform.anchoredPosition.y, 3);
			area.SendMessage("OnTriggerExit", bug);
			StepSeconds(0.6f);
			Assert.False(hints.visible);
			Assert.Equal(-100f, hints.rectTransform.anchoredPosition.y, 3);
		}

		[Fact]
		public void ShowOnceHintStaysOnExitTimesOutAfterFiveSecondsAndNeverReturns()
		{
			TutorialPanel hints = Hints();
			TutorialArea area = NewArea<TutorialArea>();
			area.showOnlyOnce = true;
			Collider bug = Solid(NewFly(Add<Player>()));
			// With showOnlyOnce the hint stays after the bug leaves and hides between 4.9 and 5.1
			// s; a later entry does not show it again.
			area.SendMessage("OnTriggerEnter", bug);
			area.SendMessage("OnTriggerExit", bug);
			StepSeconds(4.9f);
			Assert.True(hints.visible);
			StepSeconds(0.2f);
			Assert.False(hints.visible);
			area.SendMessage("OnTriggerEnter", bug);
			Step();
			Assert.False(hints.visible);
		}

		[Fact]
		public void HintsAnswerOnlyTheMainBugOrACowThePlayerDrives()
		{
			TutorialPanel hints = Hints();
			TutorialArea area = NewArea<TutorialArea>();
			PlayerPlayableCow player = CowPlayer();
			Fly bug = NewFly(player);
			KnightCow cow = NewKnightCow(out ThrowCow saddle);
			// A fly with no player and a riderless cow show no hint. Once the player's bug mounts
			// the cow through the saddle, the cow entering the area shows it.
			area.SendMessage("OnTriggerEnter", Solid(NewFly()));
			area.SendMessage("OnTriggerEnter", Solid(cow));
			Assert.False(hints.visible);
			saddle.SendMessage("OnCollisionEnter", new Collision(Solid(bug), Vector3.zero));
			area.SendMessage("OnTriggerEnter", Solid(cow));
			Assert.True(hints.visible);
		}
	}
}
