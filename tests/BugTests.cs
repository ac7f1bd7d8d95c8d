/*
 * Covers the player-steered swarm, grabbing and carrying, the mosquito's fluid and spray, firefly
 * light, the queen bee's drone launch and the self-driven bugs, using bugs assembled in code as
 * their prefabs hold them. Input comes from the Rewired keyboard: Press sets a key that stays down
 * across steps until it is released. The player reacts on a later step, so tests press, Step, then
 * assert. Trigger and collision messages are sent by hand, so the order of Enter, Exit and Hit
 * calls is exactly what each component sees. Movement is mostly observed through the force the bug
 * writes into its wing's ConstantForce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>The swarm, grabbing, the mosquito, firefly light, the queen bee and the AI bugs.</summary>
	public class BugTests : GameTest
	{
		static Keyboard Keys => ReInput.controllers.Keyboard;

		/// <summary>A bug as its prefab holds it: a solid main body, a trigger body (BugBody) and a wing body pushed by a constant force.</summary>
		static T MakeBug<T>(Vector3 position, Action<T> setup = null) where T : Bug
		{
			// The bug is assembled inactive, so body, wings and whatever setup adds are all in
			// place when SetActive(true) runs. setup goes last, just before activation.
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>();
			BugBody body = Add<BugBody>("Body", go.transform);
			body.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			Wing wing = Add<Wing>("Wing", go.transform);
			wing.gameObject.AddComponent<Rigidbody>().useGravity = false;
			wing.gameObject.AddComponent<ConstantForce>();
			T bug = go.AddComponent<T>();
			bug.body = body;
			(bug as WingedBug).wings = new List<Wing> { wing };
			setup?.Invoke(bug);
			go.SetActive(true);
			return bug;
		}

		static Mosquito MakeMosquito(Vector3 position)
		{
			// All the parts the mosquito uses are attached before it turns active: spray
			// particles, a fill body, empty cheek and renderer lists, and a trigger extinguisher
			// of strength 10.
			return MakeBug<Mosquito>(position, m =>
			{
				m.particles = Add<ParticleSystem>("Spray", m.transform);
				m.fillBody = new GameObject("Fill");
				m.fillBody.transform.SetParent(m.transform, false);
				m.cheecks = new List<GameObject>();
				m.meshRenderers = new List<MeshRenderer>();
				m.fireExtinguisher = Add<FireExtinguisher>("Extinguisher", m.transform);
				m.fireExtinguisher.strength = 10f;
				m.fireExtinguisher.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			});
		}

		/// <summary>
		/// With body false no Rigidbody is added; fires and bee walls are built that way, as plain
		/// colliders.
		/// </summary>
		static T MakeSolid<T>(Vector3 position, bool body = true) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.position = position;
			if (body)
				go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<BoxCollider>();
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The area's BoxCollider is left solid; tests reach the area only through the Enter and
		/// Exit helpers.
		/// </summary>
		static T MakeArea<T>() where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.AddComponent<BoxCollider>();
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Reads the force the bug last wrote into its first wing's ConstantForce.
		/// </summary>
		static Vector3 WingForce(WingedBug bug) => bug.wings[0].GetComponent<ConstantForce>().force;
		static void Enter(Component area, Component other) => area.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		static void Exit(Component area, Component other) => area.gameObject.SendMessage("OnTriggerExit", other.GetComponent<Collider>());
		/// <summary>
		/// Sends a Collision with no collider and an impulse straight up to the bug's trigger body.
		/// The vibration test compares its size, 5 or 50, against a threshold.
		/// </summary>
		static void Hit(Bug bug, float impulse) => bug.body.gameObject.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(0f, impulse, 0f)));
		static void Press(KeyCode key, bool down = true) => Keys.SetKey(key, down);

		// ---------------- steer the swarm ----------------

		[Fact]
		public void PlayerSteersTheSwarm_PullsFollowers_WakesATouchedBug_AndAction4ReleasesOne()
		{
			Player player = Add<Player>();
			player.audioWings = Add<AudioActiveObject>("Wings").gameObject.AddComponent<MultiSourceAudio>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			Fly follower = MakeBug<Fly>(new Vector3(-10f, 0f, 0f));
			Fly sleeper = MakeBug<Fly>(new Vector3(1f, 0f, 0f));
			// The sleeper is asleep before the player is set up, so it is outside the swarm until
			// touched.
			sleeper.Sleep();
			player.Init(main);
			player.AddBug(follower);

			// Holding W for ten steps drives the main wing straight up with no sideways part. The
			// follower at x = -10 is pushed right, toward the main bug.
			Press(KeyCode.W);
			Step(10);
			Assert.True(WingForce(main).y > 0f && Mathf.Abs(WingForce(main).x) < 1e-3f);
			Assert.True(main.wings[0].transform.position.y > 0f);
			Assert.True(WingForce(follower).x > 0f); // pulled toward the main bug

			// The main bug's trigger body touching a sleeping bug takes it into the swarm and
			// wakes it, checked with no Step.
			Enter(main.body, sleeper);
			Assert.Contains(sleeper, player.bugs);
			Assert.False(sleeper.IsSleeping);

			// Q releases one bug: the follower leaves, leaving main and sleeper in that order. The
			// follower is left asleep with no player, no wings audio and a zero wing force.
			Press(KeyCode.W, false);
			Press(KeyCode.Q);
			Step();
			Assert.Equal(new List<Bug> { main, sleeper }, player.bugs);
			Assert.True(follower.IsSleeping);
			Assert.Null(follower.player);
			Assert.Null(follower.wingsAudio);
			Assert.Equal(Vector3.zero, WingForce(follower));
		}

		[Fact]
		public void InputIsIgnoredWhilePausedAndOnTheFirstFrameAfter()
		{
			Player player = Add<Player>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			player.Init(main);
			// Space pressed while paused does nothing, and the first step after unpausing still
			// leaves the state Normal. Only the second unpaused step turns the body Happy.
			Scene.paused = true;
			Press(KeyCode.Space);
			Step();
			Assert.Equal(BugBody.State.Normal, main.body.state);
			Scene.paused = false;
			Step();
			Assert.Equal(BugBody.State.Normal, main.body.state);
			Step();
			Assert.Equal(BugBody.State.Happy, main.body.state);
		}

		[Fact]
		public void ReleasedBugRejoinsOnlyAfterMovingAwayAndAutonomousBugsNeverJoin()
		{
			Player player = Add<Player>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			Fly other = MakeBug<Fly>(new Vector3(1f, 0f, 0f));
			Fly wild = MakeBug<Fly>(new Vector3(-1f, 0f, 0f), b => b.gameObject.AddComponent<AutonomousBug>());
			player.Init(main);
			player.AddBug(other);
			Press(KeyCode.Q);
			Step();
			Press(KeyCode.Q, false);

			// Right after its release, touching the main bug does not re-add the bug. Once it has
			// been moved to x = 5 and a step has passed, a fresh touch does.
			Enter(main.body, other);
			Assert.DoesNotContain(other, player.bugs);
			other.transform.position = new Vector3(5f, 0f, 0f);
			Step();
			Enter(main.body, other);
			Assert.Contains(other, player.bugs);

			// A bug carrying AutonomousBug stays out of the swarm when touched.
			Enter(main.body, wild);
			Assert.DoesNotContain(wild, player.bugs);
		}

		[Fact]
		public void OnlyTheMainBugsHitsAbove10VibrateThePad_AndNotWithVibrationsOff()
		{
			Joystick pad = ReInput.controllers.AddJoystick();
			Player player = Add<Player>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			Fly follower = MakeBug<Fly>(Vector3.one);
			player.Init(main);
			player.AddBug(follower);
			// Only the main bug's hit of 50 sets the pad's vibration to 1. The follower's 50 and
			// the main bug's 5 leave it at 0, and with Settings.vibrations off the pad reads 0
			// after a main hit.
			Step();
			Settings.vibrations = true;
			Hit(main, 5f);
			Hit(follower, 50f);
			Assert.Equal(0f, pad.GetVibration(0));
			Hit(main, 50f);
			Assert.Equal(1f, pad.GetVibration(0));
			Settings.vibrations = false;
			Hit(main, 50f);
			Assert.Equal(0f, pad.GetVibration(0));
		}

		[Theory]
		[InlineData(3f, 0f)]    // inside the deadzone of 4
		[InlineData(9f, 100f)]  // (9 - 4) * 20
		[InlineData(30f, 200f)] // capped at 10 * 20
		public void FollowerIsPulledBeyondTheDeadzoneUpToACap(float distance, float expected)
		{
			Fly main = MakeBug<Fly>(Vector3.zero);
			Fly follower = MakeBug<Fly>(new Vector3(-distance, 0f, 0f));
			// bugToFollow is set directly, without a Player, so a single step of 0.02 shows the
			// pull from the follow link alone.
			follower.bugToFollow = main;
			Step(1, 0.02f);
			Assert.Equal(expected, WingForce(follower).x, 3);
		}

		[Fact]
		public void WingedBugSpeedIsCappedAtMaxSpeed()
		{
			Fly bug = MakeBug<Fly>(Vector3.zero);
			// The velocity (300, 400, 0) has magnitude 500. One step scales it down to 100 and
			// keeps its direction, as the x share 300 / 500 = 0.6 shows.
			bug.mainRigidbody.velocity = new Vector3(300f, 400f, 0f);
			Step(1, 0.02f);
			Assert.Equal(100f, bug.mainRigidbody.velocity.magnitude, 2);
			Assert.Equal(0.6f, bug.mainRigidbody.velocity.normalized.x, 3);
		}

		[Fact]
		public void EyeLooksAtItsTargetOrLeansIntoTheWingForce()
		{
			Fly bug = MakeBug<Fly>(Vector3.zero);
			BugEye watcher = Add<BugEye>("EyeL", bug.transform);
			watcher.lookAt = new GameObject("Target");
			watcher.lookAt.transform.position = new Vector3(0f, 0f, 10f);
			BugEye leaner = Add<BugEye>("EyeR", bug.transform);
			// The right eye has no lookAt target, only the wing's ConstantForce, so it turns along
			// that force.
			leaner.constanForce = bug.wings[0].GetComponent<ConstantForce>();

			Step(30);
			Assert.True(watcher.transform.forward.z > 0.99f);
			Assert.True(leaner.transform.forward.y > 0.99f); // no force: looks up
			// UpdateControls is called directly with a rightward move, without going through the
			// keyboard.
			bug.UpdateControls(new Player.Controls { moveVector = Vector3.right });
			Step(30);
			Assert.True(leaner.transform.forward.x > 0.5f); // force 100 right: (5, 7) direction
		}

		// ---------------- grab and carry ----------------

		[Fact]
		public void BugGrabsATouchedObjectWithAction2_LegsReachIt_ActivatorOn_UntilReleased()
		{
			Player player = Add<Player>();
			BugLeg leg = null;
			Fly main = MakeBug<Fly>(Vector3.zero, b =>
			{
				leg = Add<BugLeg>("Leg", b.transform);
				leg.springJoint = leg.gameObject.AddComponent<SpringJoint>();
				leg.springJoint.connectedBody = b.GetComponent<Rigidbody>();
				leg.lineRenderer = leg.gameObject.AddComponent<LineRenderer>();
				leg.grabFeet = new GameObject("Feet");
				b.legs = new List<BugLeg> { leg };
			});
			GrabObject crate = MakeSolid<GrabObject>(new Vector3(0f, 0f, -1f));
			GrabActivator grabbed = Add<GrabActivator>();
			grabbed.grabObjects = new List<GrabObject> { crate };
			grabbed.activeObject = Add<ActiveObject>();
			player.Init(main);
			// The touch makes the crate a grab candidate. Holding Left Shift for two steps joins
			// it with a SpringJoint to the crate's Rigidbody, marks it grabbed, turns the listed
			// GrabActivator on and shows the leg's feet.
			Enter(main.body, crate);

			Press(KeyCode.LeftShift);
			Step(2);
			Assert.Same(crate, main.grabObject);
			Assert.Same(crate.GetComponent<Rigidbody>(), main.grabJoint.connectedBody);
			Assert.True(crate.isGrabbed);
			Assert.True(grabbed.activeObject.IsActivated());
			Assert.True(leg.grabFeet.activeSelf);
			Assert.Equal(new Vector3(0f, 0f, -0.5f), leg.grabFeet.transform.position); // nearest point of the crate

			// Releasing Shift removes the grab joint from the bug entirely and undoes each of the
			// above.
			Press(KeyCode.LeftShift, false);
			Step(2);
			Assert.Null(main.grabJoint);
			Assert.Null(main.GetComponent<SpringJoint>());
			Assert.False(crate.isGrabbed);
			Assert.False(grabbed.activeObject.IsActivated());
			Assert.False(leg.grabFeet.activeSelf);
		}

		[Fact]
		public void GrabbingFollowerIsNotPulledToTheMainBugWhileHolding()
		{
			Player player = Add<Player>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			Fly follower = MakeBug<Fly>(new Vector3(-9f, 0f, 0f));
			GrabObject crate = MakeSolid<GrabObject>(new Vector3(0f, 0f, -1f));
			player.Init(main);
			player.AddBug(follower);
			Enter(main.body, crate);
			Enter(follower.body, crate);

			// Both bugs touched the crate, so Shift makes both grab it and grabCount reaches 2.
			// While it holds, the follower's wing force is zero instead of the pull toward main.
			// After release its pull at distance 9 reads 100, the same (9 - 4) × 20 as in the pull
			// theory.
			Press(KeyCode.LeftShift);
			Step(4);
			Assert.Same(crate, follower.grabObject);
			Assert.Equal(2, crate.grabCount);
			Assert.Equal(Vector3.zero, WingForce(follower));
			Press(KeyCode.LeftShift, false);
			Step(4);
			Assert.Equal(100f, WingForce(follower).x, 1);
		}

		[Fact]
		public void GrabSkipsObjectsFarInDepthAndNeedsTheKeyUpAgainAfterALostGrab()
		{
			Player player = Add<Player>();
			Fly main = MakeBug<Fly>(Vector3.zero);
			GrabObject deep = MakeSolid<GrabObject>(new Vector3(0f, 0f, -5f));
			GrabObject near = MakeSolid<GrabObject>(new Vector3(0f, 0f, -1f));
			GrabObject next = MakeSolid<GrabObject>(new Vector3(1f, 0f, -1f));
			player.Init(main);
			// The crate 5 units deep in z is touched but not grabbed.
			Enter(main.body, deep);
			Press(KeyCode.LeftShift);
			Step();
			Assert.Null(main.grabJoint);

			// near at distance 1 wins over next at about 1.41. After near is deactivated the grab
			// is lost, and the still-held Shift does not take next; a release and a fresh press
			// do.
			Enter(main.body, near);
			Enter(main.body, next);
			Step();
			Assert.Same(near, main.grabObject);
			near.gameObject.SetActive(false);
			Step(3);
			Assert.Null(main.grabObject);
			Press(KeyCode.LeftShift, false);
			Step();
			Press(KeyCode.LeftShift);
			Step();
			Assert.Same(next, main.grabObject);
		}

		// ---------------- mosquito ----------------

		[Fact]
		public void MosquitoFillsInFluidThenSpraysAFireOut()
		{
			Player player = Add<Player>();
			Mosquito mosquito = MakeMosquito(Vector3.zero);
			FluidArea water = MakeArea<FluidArea>();
			water.particleMaterial = new Material(Shader.Find("Water"));
			Fire fire = MakeSolid<Fire>(new Vector3(0f, 5f, 0f), false);
			FireActivator burning = Add<FireActivator>();
			burning.fire = fire;
			burning.threshold = 0.5f;
			burning.activeObject = Add<ActiveObject>();
			FireCountActivator allOut = Add<FireCountActivator>();
			allOut.fires = new List<Fire> { fire };
			allOut.activeObject = Add<ActiveObject>();
			FirePointsCounter points = Add<FirePointsCounter>();
			points.activator = allOut;
			points.pointsPerFire = 10;
			player.Init(mosquito);

			// Inside water with E held, the mosquito fills, its fill body grows, its mass rises
			// and the spray takes the fluid's material. The extinguisher stays off while it fills.
			Enter(water, mosquito);
			Press(KeyCode.E);
			StepSeconds(2f);
			Assert.Equal(0.5f, mosquito.fill, 2); // 0.25 a second
			Assert.True(mosquito.fillBody.transform.localScale.x > 1f);
			Assert.Equal(2f, mosquito.mainRigidbody.mass, 1); // 1 + 0.5 * (3 - 1)
			Assert.Same(water.particleMaterial, mosquito.particles.GetComponent<ParticleSystemRenderer>().sharedMaterial);
			Assert.False(mosquito.fireExtinguisher.gameObject.activeSelf);
			Assert.True(burning.activeObject.IsActivated());
			Assert.Equal(0f, points.GetPoints());

			// Leaving the water and releasing E turns the extinguisher on. One second on the fire
			// brings its strength to 0 and empties the fill. That turns the FireActivator off, the
			// FireCountActivator on, and the points to pointsPerFire 10.
			Exit(water, mosquito);
			Press(KeyCode.E, false);
			Step();
			Assert.True(mosquito.fireExtinguisher.gameObject.activeSelf);
			Enter(mosquito.fireExtinguisher, fire);
			StepSeconds(1f);
			Assert.Equal(0f, fire.strength);
			Assert.Equal(0f, mosquito.fill);
			Assert.False(burning.activeObject.IsActivated());
			Assert.True(allOut.activeObject.IsActivated());
			Assert.Equal(10f, points.GetPoints());
		}

		[Fact]
		public void SprayFillsThePotAndSparesFiresWhileIgnoringThem()
		{
			Mosquito mosquito = MakeMosquito(Vector3.zero);
			AutonomousMosquito ai = mosquito.gameObject.AddComponent<AutonomousMosquito>();
			// The AI sets its own fill to 1 and sprays. With extinguisherIgnoreFireCount 1, the
			// spray fills the pot while leaving the fire at strength 1 and the mosquito's fill at
			// 1.
			ai.setFill = true;
			ai.fill = 1f;
			ai.releaseStrength = 1f;
			mosquito.extinguisherIgnoreFireCount = 1;
			PotArea pot = MakeArea<PotArea>();
			pot.fillRate = 0.1f;
			PotActivator full = Add<PotActivator>();
			full.pot = pot;
			full.threshold = 0.5f;
			full.activeObject = Add<ActiveObject>();
			Fire fire = MakeSolid<Fire>(Vector3.one, false);
			Step(2); // the spray is on from the AI's second frame
			Enter(mosquito.fireExtinguisher, pot);
			Enter(mosquito.fireExtinguisher, fire);

			// The pot is still below threshold 0.5 after 0.25 s of spray and at or above it by
			// 0.75 s, when the PotActivator turns on.
			StepSeconds(0.25f);
			Assert.False(full.activeObject.IsActivated());
			StepSeconds(0.5f);
			Assert.True(pot.waterLevel >= 0.5f);
			Assert.True(full.activeObject.IsActivated());
			Assert.Equal(1f, fire.strength);
			Assert.Equal(1f, mosquito.fill);
		}

		[Fact]
		public void SoupEatsVegetablesAndLeavesMosquitoesEmpty()
		{
			SoupArea soup = MakeArea<SoupArea>();
			soup.fillDecrease = 1f;
			Vegetable carrot = MakeSolid<Vegetable>(Vector3.zero);
			Mosquito mosquito = MakeMosquito(Vector3.zero);
			// With fillDecrease 1 the carrot drains to about 0.5 in half a second and is destroyed
			// by 1.1 s. The mosquito in the soup is not marked inside a fluid.
			Enter(soup, carrot);
			Enter(soup, mosquito);
			StepSeconds(0.5f);
			Assert.Equal(0.5f, carrot.fill, 1);
			Assert.False(mosquito.isInsideFluid);
			StepSeconds(0.6f);
			Assert.True(carrot == null);
		}

		[Fact]
		public void FluidKeepsAMosquitoInsideUntilTheLastColliderOfItsLastBodyLeaves()
		{
			FluidArea water = MakeArea<FluidArea>();
			Mosquito mosquito = MakeMosquito(Vector3.zero);
			Collider tail = Add<SphereCollider>("Tail", mosquito.transform);
			Collider wing = mosquito.wings[0].gameObject.AddComponent<SphereCollider>(); // another body
			// The mosquito stays inside while any collider of any of its bodies is in. Here that
			// means its own collider, the child tail collider, and a collider on the wing's
			// separate Rigidbody.
			Enter(water, mosquito);
			Enter(water, tail);
			Exit(water, mosquito);
			Assert.True(mosquito.isInsideFluid);
			Enter(water, wing);
			Exit(water, tail);
			Assert.True(mosquito.isInsideFluid);
			Exit(water, wing);
			Assert.False(mosquito.isInsideFluid);
		}

		[Fact]
		public void FireStarterLightsOneColdFirePerIntervalUpToCount()
		{
			List<Fire> fires = Enumerable.Range(0, 3).Select(i => MakeSolid<Fire>(Vector3.zero, false)).ToList();
			fires.ForEach(f => f.strength = 0f);
			FireStarterActivator starter = Add<FireStarterActivator>();
			starter.fires = fires;
			starter.count = 2;
			starter.interval = 0.5f;
			starter.activeObject = Add<ActiveObject>();
			// At interval 0.5 one cold fire reaches strength 1 by 0.6 s and a second by 1.1 s,
			// which meets count 2 and activates. A further second lights no third fire.
			StepSeconds(0.6f);
			Assert.Equal(1, fires.Count(f => f.strength == 1f));
			Assert.False(starter.activeObject.IsActivated());
			StepSeconds(0.5f);
			Assert.Equal(2, fires.Count(f => f.strength == 1f));
			Assert.True(starter.activeObject.IsActivated());
			StepSeconds(1f);
			Assert.Equal(2, fires.Count(f => f.strength == 1f));
		}

		// ---------------- firefly light ----------------

		[Fact]
		public void FirefliesLightBlendsTheSwarmsColoursByDistance()
		{
			Player player = Add<Player>();
			player.firefliesLight = Add<MultiSourceLight>();
			Light light = player.firefliesLight.GetComponent<Light>();
			Firefly red = MakeFirefly(new Vector3(2f, 0f, 0f), Color.red);
			Firefly green = MakeFirefly(new Vector3(3f, 0f, 0f), Color.green);
			// The light sits at the main firefly's position, and its colour blends in the green
			// follower by distance.
			player.Init(red);
			player.AddBug(green);

			StepSeconds(2f);
			Assert.True(light.enabled && light.intensity > 0f);
			Assert.Equal(new Vector3(2f, 0f, 0f), light.transform.position);
			Assert.Equal(1f, light.color.r, 1);
			Assert.Equal(0.64f, light.color.g, 1); // (1 - 1 / (10 / 2))^2

			// After Q releases the green firefly its share fades to 0. Once the last firefly is
			// removed the light is disabled.
			Press(KeyCode.Q);
			StepSeconds(2f);
			Assert.Equal(0f, light.color.g, 1);
			player.RemoveBug(red);
			Step();
			Assert.False(light.enabled);
		}

		static Firefly MakeFirefly(Vector3 position, Color color)
		{
			return MakeBug<Firefly>(position, f =>
			{
				// Each firefly carries one child Light, and its colour is what the player's light
				// blends.
				Light light = Add<Light>("Light", f.transform);
				light.color = color;
				f.lights = new List<Light> { light };
			});
		}

		// ---------------- queen bee ----------------

		static QueenBee MakeQueen()
		{
			// A camera tagged MainCamera is created before the queen. The arrow's circle and arrow
			// get fresh materials, and the test later reads the arrow material's alpha.
			Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
			return MakeBug<QueenBee>(Vector3.zero, q =>
			{
				q.aimingArrow = Add<AimingArrow>();
				q.aimingArrow.circle = Add<MeshRenderer>("Circle", q.aimingArrow.transform);
				q.aimingArrow.circle.sharedMaterial = new Material((Shader)null);
				q.aimingArrow.arrow = Add<MeshRenderer>("Arrow", q.aimingArrow.transform);
				q.aimingArrow.arrow.sharedMaterial = new Material((Shader)null);
			});
		}

		/// <summary>
		/// With lifeTimeAfterFired 10, a fired drone still exists half a second after launch.
		/// </summary>
		static DroneBee MakeDrone(Vector3 position) => MakeBug<DroneBee>(position, d => { d.fireStrength = 50f; d.lifeTimeAfterFired = 10f; });

		[Fact]
		public void QueenAimsInSlowMotionAndFiresADroneThatBreaksABeeWall()
		{
			Player player = Add<Player>();
			QueenBee queen = MakeQueen();
			DroneBee drone = MakeDrone(new Vector3(1f, 0f, 0f));
			BeeDestructibleObject wall = MakeSolid<BeeDestructibleObject>(new Vector3(1f, 5f, 0f), false);
			player.Init(queen);
			player.AddBug(drone);

			// After 0.5 s of holding E the queen is aiming, timeScale is below 0.3 and the arrow
			// is nearly opaque. With W the arrow points up (z = 90) and sits at the drone's
			// position, not the queen's.
			Press(KeyCode.E);
			Press(KeyCode.W);
			StepSeconds(0.5f);
			Assert.True(queen.aiming);
			Assert.True(Time.timeScale < 0.3f);
			Assert.True(queen.aimingArrow.arrow.material.color.a > 0.8f);
			Assert.Equal(90f, queen.aimingArrow.arrow.transform.localEulerAngles.z, 1);
			Assert.Equal(new Vector3(1f, 0f, 0f), queen.aimingArrow.transform.position);

			// Releasing E fires the drone: it leaves the swarm, its wing moves to layer 21, and
			// within half a second it rises.
			Press(KeyCode.E, false);
			Step();
			Assert.True(drone.fired);
			Assert.DoesNotContain(drone, player.bugs);
			Assert.Equal(21, drone.GetComponentInChildren<Wing>().gameObject.layer);
			StepSeconds(0.5f);
			Assert.True(drone.transform.position.y > 0.1f);

			// A collision naming the drone's collider breaks the wall. destroyBee is left unset,
			// so the drone survives.
			wall.gameObject.SendMessage("OnCollisionEnter", new Collision(drone.GetComponent<Collider>(), Vector3.up));
			Step();
			Assert.True(wall == null);
			Assert.False(drone == null);
		}

		[Fact]
		public void QueenFiresTheNearestDroneAndHoldingPastTwoSecondsCancels()
		{
			Player player = Add<Player>();
			QueenBee queen = MakeQueen();
			DroneBee far = MakeDrone(new Vector3(3f, 0f, 0f));
			DroneBee near = MakeDrone(new Vector3(1f, 0f, 0f));
			player.Init(queen);
			player.AddBug(far);
			player.AddBug(near);

			// Holding E past two seconds ends aiming by itself, and the later release fires
			// nothing. A short hold of five steps then fires only the drone at x = 1, the nearer
			// of the two even though it was added last.
			Press(KeyCode.E);
			StepSeconds(2.2f);
			Assert.False(queen.aiming);
			Press(KeyCode.E, false);
			Step();
			Assert.False(near.fired || far.fired);

			Press(KeyCode.E);
			Step(5);
			Press(KeyCode.E, false);
			Step();
			Assert.True(near.fired);
			Assert.False(far.fired);
		}

		[Fact]
		public void BeeWallCanTakeTheFiredDroneAlong()
		{
			DroneBee drone = MakeDrone(Vector3.zero);
			BeeDestructibleObject wall = MakeSolid<BeeDestructibleObject>(Vector3.up, false);
			wall.destroyBee = true;
			// Fire(0) marks the drone fired without any aiming. With destroyBee set, the hit
			// removes both the wall and the drone.
			drone.Fire(0f);
			wall.gameObject.SendMessage("OnCollisionEnter", new Collision(drone.GetComponent<Collider>(), Vector3.up));
			Step();
			Assert.True(wall == null);
			Assert.True(drone == null);
		}

		// ---------------- AI bugs ----------------

		[Fact]
		public void AutonomousBugHeadsForThePointItsActiveObjectSets()
		{
			Fly bug = MakeBug<Fly>(Vector3.zero);
			AutonomousBug ai = bug.gameObject.AddComponent<AutonomousBug>();
			ai.areaSize = 0.01f; // the pull home outweighs the wander
			AutonomousBugActiveObject target = Add<AutonomousBugActiveObject>();
			target.bugs = new List<AutonomousBug> { ai };
			target.movePositionOn = new Vector3(50f, 0f, 0f);
			target.movePositionOff = new Vector3(-50f, 0f, 0f);

			target.Activate(true);
			Assert.Equal(Vector3.zero, ai.position); // movePosition off: the bugs keep their point
			// With movePosition on, activation sends the bug toward +50 in x, giving a wing force
			// above 99. Deactivation sends it toward -50.
			target.movePosition = true;
			target.Activate(true);
			Step(3);
			Assert.True(WingForce(bug).x > 99f);
			target.Activate(false);
			Step(3);
			Assert.True(WingForce(bug).x < -99f);
		}

		[Fact]
		public void AutonomousBugWandersAtFullStrengthInNewDirections()
		{
			Fly bug = MakeBug<Fly>(Vector3.zero);
			bug.gameObject.AddComponent<AutonomousBug>();
			// After twenty steps of 0.02 the wing force has magnitude 100. Twenty more keep that
			// magnitude but change the direction.
			Step(20, 0.02f);
			Vector3 first = WingForce(bug);
			Assert.Equal(100f, first.magnitude, 1);
			Step(20, 0.02f);
			Assert.Equal(100f, WingForce(bug).magnitude, 1);
			Assert.NotEqual(first, WingForce(bug));
		}

		[Fact]
		public void AutonomousGrabBugKeepsHoldingItsObject()
		{
			Fly bug = MakeBug<Fly>(Vector3.zero);
			GrabObject crate = MakeSolid<GrabObject>(new Vector3(0f, 0f, -1f));
			// The bug takes its assigned crate within two steps. Over five more it keeps the same
			// joint and grabCount stays 1, so the crate is not grabbed again.
			bug.gameObject.AddComponent<AutonomousGrabBug>().grabObject = crate;
			Step(2);
			SpringJoint joint = bug.grabJoint;
			Assert.Same(crate, bug.grabObject);
			Assert.True(crate.isGrabbed);
			Step(5);
			Assert.Same(joint, bug.grabJoint);
			Assert.Equal(1, crate.grabCount);
		}
	}
}
