/*
 * Checks cameras, sounds, decorative motion and the TV. Scene objects are built with their fields
 * set before they wake, then frames or seconds are stepped. FollowCamera keeps a spring joint
 * anchored at its target plus an offset, and UiCamera copies it. AudioActiveObject sounds compete
 * for a channel by loudness at the listener. MultiSourceAudio blends several sources into one
 * sound. Music survives scene loads, and the TV pauses with Scene.paused.
 */
using System.Collections.Generic;
using System.Linq;
using AlmenaraGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace BugAcademy.Tests
{
	/// <summary>Cameras, sounds, decorative motion and the TV.</summary>
	public class PresentationTests : GameTest
	{
		/// <summary>
		/// The camera is built disabled so its spring joint and offset exist before FollowCamera
		/// wakes. Gravity is off so the rigidbody moves only by the spring.
		/// </summary>
		static FollowCamera NewFollowCamera(Vector3 offset)
		{
			GameObject go = new GameObject("FollowCamera");
			go.SetActive(false);
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<Camera>();
			FollowCamera followCamera = go.AddComponent<FollowCamera>();
			followCamera.springJoint = go.AddComponent<SpringJoint>();
			followCamera.cameraPosition = offset;
			go.SetActive(true);
			return followCamera;
		}

		static DynamicObject NewBody(Vector3 position)
		{
			GameObject go = new GameObject("Body");
			go.transform.position = position;
			go.AddComponent<Rigidbody>().useGravity = false;
			return go.AddComponent<DynamicObject>();
		}

		static AudioObject NewAudioObject(float volume = 1f)
		{
			AudioObject audioObject = ScriptableObject.CreateInstance<AudioObject>();
			// The clip is ten seconds of mono audio at 44100 Hz (441000 samples), so it is still
			// playing when the tests read it.
			audioObject.clips = new[] { AudioClip.Create("clip", 44100 * 10, 1, 44100, false) };
			audioObject.volume = volume;
			return audioObject;
		}

		/// <summary>
		/// Every sound built here has volume 0.8 and defaults to the HitBug channel, so two of them
		/// compete for one channel.
		/// </summary>
		static AudioActiveObject NewAudio(Vector3 position, AudioActiveObject.Channel channel = AudioActiveObject.Channel.HitBug)
		{
			AudioActiveObject audio = Add<AudioActiveObject>();
			audio.transform.position = position;
			audio.audioObject = NewAudioObject(0.8f);
			audio.channel = channel;
			return audio;
		}

		static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
		{
			// Vectors are compared by the length of their difference, which by default must be
			// under 0.001.
			Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
		}

		// cameras
		[Fact]
		public void CameraFollowsTheMainBugAndUiCameraMirrorsIt()
		{
			FollowCamera followCamera = NewFollowCamera(new Vector3(0, 5, -10));
			followCamera.objectPosition = Vector3.zero;
			GameObject uiGo = new GameObject("UiCamera");
			uiGo.SetActive(false);
			UiCamera uiCamera = uiGo.AddComponent<UiCamera>();
			uiCamera.followCamera = followCamera.GetComponent<Camera>();
			uiGo.SetActive(true);
			Player player = Add<Player>();
			player.followCamera = followCamera;
			GameObject bugGo = new GameObject("Fly");
			bugGo.SetActive(false);
			bugGo.transform.position = new Vector3(3, 0, 0);
			bugGo.AddComponent<Rigidbody>().useGravity = false;
			Fly bug = bugGo.AddComponent<Fly>();
			bug.body = bugGo.AddComponent<BugBody>();
			bugGo.SetActive(true);

			player.Init(bug);
			followCamera.SetCameraPositionToFollowObject();
			// The camera is placed at the bug plus the offset: (3,0,0) + (0,5,-10) = (3,5,-10).
			AssertNear(new Vector3(3, 5, -10), followCamera.transform.position);
			bug.transform.position = new Vector3(8, 1, 0);
			StepSeconds(0.1f);

			// After the bug moves to (8,1,0), the spring's anchor is (8,6,-10). The camera looks
			// along the reversed offset, (0,-5,10) normalized, toward its target.
			Assert.Equal(new Vector3(8, 6, -10), followCamera.springJoint.connectedAnchor);
			AssertNear(new Vector3(0, -5, 10).normalized, followCamera.transform.forward);
			// The UI camera copies the follow camera's position, rotation and field of view.
			Assert.Equal(followCamera.transform.position, uiGo.transform.position);
			Assert.Equal(followCamera.transform.rotation, uiGo.transform.rotation);
			Assert.Equal(followCamera.GetComponent<Camera>().fieldOfView, uiGo.GetComponent<Camera>().fieldOfView);
		}

		[Theory]
		[InlineData(0f, false, false)]
		[InlineData(100f, false, true)]
		[InlineData(0f, true, true)]
		public void FieldOfViewWidensWithTargetSpeedOrBeeAimEvenInSlowMotion(float speed, bool beeAim, bool widens)
		{
			FollowCamera followCamera = NewFollowCamera(Vector3.back);
			Camera camera = followCamera.GetComponent<Camera>();
			// The field of view starts at its minimum, so widening is measured as growth of more
			// than 5 degrees above fovMin.
			camera.fieldOfView = followCamera.fovMin;
			DynamicObject target = NewBody(Vector3.zero);
			followCamera.SetObjectToFollow(target, false);
			followCamera.maxFovBeeAim = beeAim;
			if (beeAim)
				Time.timeScale = 0f;
			target.mainRigidbody.velocity = new Vector3(speed, 0, 0);
			// With physics simulation off, the set velocity stays in place but the target does not
			// move, so only the speed shapes the view.
			Physics.autoSimulation = false;

			StepSeconds(5f);

			Assert.Equal(widens, camera.fieldOfView > followCamera.fovMin + 5f);
			Assert.True(camera.fieldOfView <= followCamera.fovMax + 0.01f);
		}

		[Fact]
		public void SpringStrengthIsClampedAndDisabledCameraIsFreed()
		{
			FollowCamera followCamera = NewFollowCamera(Vector3.back);
			followCamera.springStrength = 2f;
			// A strength above its range gives a spring of 10000 with damper 1000, and a negative
			// strength gives a spring of 0.
			Assert.Equal((10000f, 1000f), (followCamera.springJoint.spring, followCamera.springJoint.damper));
			followCamera.springStrength = -1f;
			Assert.Equal(0f, followCamera.springJoint.spring);

			followCamera.enabled = false;
			// Disabling the camera sets the joint's maxDistance to 999999, so it no longer pulls,
			// and enabling it sets it back to 0.
			Assert.Equal(999999f, followCamera.springJoint.maxDistance);
			followCamera.enabled = true;
			Assert.Equal(0f, followCamera.springJoint.maxDistance);
		}

		[Fact]
		public void BillboardFacesTheMainCameraWithNoRoll()
		{
			Camera camera = Add<Camera>("Main");
			camera.gameObject.tag = "MainCamera";
			camera.transform.position = new Vector3(4, 3, -10);
			BilboardSprite sprite = Add<BilboardSprite>();
			sprite.transform.position = new Vector3(1, 0, 2);

			Step();

			// After a Step, the sprite's forward points from the sprite toward the camera, and its
			// z angle stays 0.
			AssertNear((camera.transform.position - sprite.transform.position).normalized, sprite.transform.forward);
			Assert.Equal(0f, sprite.transform.localEulerAngles.z, 3);
		}

		[Fact]
		public void CameraSwitchKeepsOneObjectActiveAndWraps()
		{
			GameObject[] cameras = { new GameObject("A"), new GameObject("B"), new GameObject("C") };
			GameObject go = new GameObject("Switch");
			go.SetActive(false);
			CameraSwitch cameraSwitch = go.AddComponent<CameraSwitch>();
			cameraSwitch.objects = cameras;
			cameraSwitch.text = Add<Text>();
			go.SetActive(true);
			// The switch starts on the first object, and each NextCamera call moves one place and
			// wraps from C back to A with only one object active.
			Assert.Equal("A", cameraSwitch.text.text);

			foreach (string expected in new[] { "B", "C", "A" })
			{
				cameraSwitch.NextCamera();
				Assert.Equal(expected, cameraSwitch.text.text);
				Assert.Equal(new[] { expected }, cameras.Where(c => c.activeSelf).Select(c => c.name));
			}
		}

		[Fact]
		public void MenuCamerasSwayWithinTheirAmplitude()
		{
			GameObject pivotGo = new GameObject("Pivot");
			pivotGo.SetActive(false);
			pivotGo.transform.position = new Vector3(0, 2, 0);
			SelectLevelCameraPivot pivot = pivotGo.AddComponent<SelectLevelCameraPivot>();
			pivot.rotateAmplitude = new Vector3(0, 10, 0);
			pivot.rotatePeriod = 2f;
			pivot.moveAmplitude = new Vector3(0, 0, 1);
			// A period of 0 is replaced by 1 s, which the sway check below relies on.
			pivot.movePeriod = 0f; // falls back to 1 s
			pivotGo.SetActive(true);
			GameObject slideGo = new GameObject("Slide");
			slideGo.SetActive(false);
			SelectLevelCameraSlide slide = slideGo.AddComponent<SelectLevelCameraSlide>();
			slide.amplitude = new Vector3(2, 0, 0);
			slide.period = 1.5f;
			slideGo.SetActive(true);

			var swings = new[] { new List<float>(), new List<float>(), new List<float>() };
			// 120 steps of 1/40 s make 3 s, which covers at least one full period of the 2 s
			// rotation, the 1 s move and the 1.5 s slide.
			for (int i = 0; i < 120; i++)
			{
				Step(1, 1f / 40f);
				Assert.Equal((0f, 2f), (pivotGo.transform.position.x, pivotGo.transform.position.y));
				swings[0].Add(pivotGo.transform.position.z);
				swings[1].Add(slideGo.transform.position.x / 2);
				// Each value is divided by its amplitude, so every swing should reach -1 and 1.
				// DeltaAngle maps an angle like 350 to -10 before the division.
				swings[2].Add(Mathf.DeltaAngle(0, pivotGo.transform.eulerAngles.y) / 10);
			}
			foreach (List<float> swing in swings)
				Assert.Equal((-1f, 1f), (Mathf.Round(swing.Min() * 10) / 10, Mathf.Round(swing.Max() * 10) / 10));
		}

		// sounds
		[Fact]
		public void ActivatedSoundPlaysOnItsChannelAndHoldsItAgainstAnEqualOne()
		{
			Add<AudioListener>();
			AudioActiveObject first = NewAudio(new Vector3(0, 0, 0.5f));
			AudioActiveObject second = NewAudio(new Vector3(0.5f, 0, 0));

			first.Activate(true);
			Assert.True(first.IsPlaying);
			// The channel's source follows the object that activated it and plays at that sound's
			// volume of 0.8.
			MultiAudioSource source = MultiAudioManager.GetAudioSourceAtChannel((int)AudioActiveObject.Channel.HitBug);
			Assert.Equal(first.transform, source.TargetToFollow);
			Assert.Equal(0.8f, source.OutputVolume, 3);

			second.Activate(true);
			// A second sound as loud as the first cannot take the channel while the first plays;
			// after Stop it plays and owns the channel's source.
			Assert.False(second.IsPlaying);
			Assert.True(first.IsPlaying);
			first.Stop();
			second.Activate(true);
			Assert.True(second.IsPlaying);
			Assert.Same(second.audioSource, MultiAudioManager.GetAudioSourceAtChannel((int)AudioActiveObject.Channel.HitBug));
		}

		/// <summary>
		/// With 0.3 playing, 0.5 is not more than twice as loud (0.6) and is refused, while 0.7 is
		/// louder and replaces it. A volume of 1 at 30 units is too faint at the listener to
		/// replace it.
		/// </summary>
		[Theory]
		[InlineData(0.3f, 0.5f, 0f, false)]
		[InlineData(0.3f, 0.7f, 0f, true)]
		[InlineData(0.3f, 1f, 30f, false)]
		public void ChannelSoundIsReplacedOnlyByOneMoreThanTwiceAsLoudAtTheListener(float current, float next, float distance, bool replaced)
		{
			Add<AudioListener>();
			AudioActiveObject first = NewAudio(Vector3.zero);
			AudioActiveObject second = NewAudio(new Vector3(distance, 0, 0));
			first.Play(current);

			second.Play(next);

			Assert.Equal(replaced, second.IsPlaying);
			Assert.Equal(!replaced, first.IsPlaying);
			// A refused sound reports volume 0.
			Assert.Equal(replaced ? next : 0f, second.Volume, 3);
		}

		[Fact]
		public void SoundStaysSilentWhileDisabled_IsNotRestartedWhilePlaying_AndPausesWithItsObject()
		{
			Add<AudioListener>();
			AudioActiveObject audio = NewAudio(Vector3.zero, AudioActiveObject.Channel.None);
			audio.enabled = false;
			// A disabled sound ignores Play and stays silent.
			audio.Play();
			Assert.False(audio.IsPlaying);

			audio.enabled = true;
			audio.dontStartAgainWhilePlaying = true;
			audio.Play(0.5f);
			MultiAudioSource playing = audio.audioSource;
			audio.Play(1f);
			// With dontStartAgainWhilePlaying, a second Play keeps the same source and its first
			// volume of 0.5.
			Assert.Same(playing, audio.audioSource);
			Assert.Equal(0.5f, audio.Volume, 3);

			(audio.playOnStart, audio.pauseOnDisable) = (true, true);
			audio.gameObject.SetActive(false);
			Assert.False(audio.IsPlaying);
			audio.gameObject.SetActive(true);
			Assert.True(audio.IsPlaying);
		}

		/// <summary>
		/// The volume is the impulse over 100 squared, capped at 1: 50 gives 0.25 and 300 gives 1.
		/// An impulse of 5 does not play and reads 0.
		/// </summary>
		[Theory]
		[InlineData(5f, false, 0f)]
		[InlineData(50f, true, 0.25f)]
		[InlineData(300f, true, 1f)]
		public void HitSoundVolumeGrowsWithTheSquaredImpulse(float impulse, bool plays, float volume)
		{
			Add<AudioListener>();
			HitAudioActiveObject hit = Add<HitAudioActiveObject>();
			hit.audioObject = NewAudioObject();
			// The collision message is sent straight to the object, so the hit sound reacts
			// without a physics contact.
			hit.gameObject.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(0, impulse, 0)));

			Assert.Equal(plays, hit.IsPlaying);
			Assert.Equal(volume, hit.Volume, 3);
		}

		[Fact]
		public void MultiSourceSoundBlendsSourcesAndStopsWhenPausedOrEmpty()
		{
			AudioListener listener = Add<AudioListener>();
			listener.transform.position = new Vector3(3, 11, 0);
			GameObject go = new GameObject("Wings");
			go.SetActive(false);
			AudioActiveObject audio = go.AddComponent<AudioActiveObject>();
			audio.audioObject = NewAudioObject();
			audio.audioObject.maxDistance = 21f;
			MultiSourceAudio multi = go.AddComponent<MultiSourceAudio>();
			go.SetActive(true);
			Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
			b.position = new Vector3(4, 0, 0);

			// The second Play on a replaces a's first values, leaving a at volume 1 and pitch 1
			// and b at volume 3 and pitch 2 after the steps.
			multi.Play(0.2f, 1f, a);
			multi.Play(0.6f, 2f, b);
			multi.Play(1f, 1f, a);
			Step();
			multi.Play(3f, 2f, b);
			Step();

			// The volume weights give the position (0·1 + 4·3)/4 = 3 on x and the pitch (1·1 +
			// 2·3)/4 = 1.75.
			AssertNear(new Vector3(3, 0, 0), go.transform.position);
			Assert.Equal(3f, audio.Volume, 3);
			Assert.Equal(1.75f, audio.Pitch, 3);
			// The blended point is 11 units from the listener with maxDistance 21, and the
			// source's output is 1.5, half the volume of 3.
			Assert.Equal(1.5f, audio.audioSource.OutputVolume, 2);

			Scene.paused = true;
			Step();
			Assert.False(audio.IsPlaying);
			Scene.paused = false;
			Step();
			Assert.True(audio.IsPlaying);
			// Volume 0 on a and Stop on b leave no active source, so the sound stops.
			multi.Play(0f, 1f, a);
			multi.Stop(b);
			Step();
			Assert.False(audio.IsPlaying);
		}

		[Fact]
		public void OneShotSoundPlaysOnceAtItsPointAndEndsInUnscaledTime()
		{
			Sound sound = Add<Sound>();
			sound.audioClips = new System.Collections.Generic.List<AudioClip> { AudioClip.Create("a", 4410, 1, 44100, false), AudioClip.Create("b", 4410, 1, 44100, false) };
			sound.volume = 0.5f;
			sound.duration = 0.5f;
			// The instance plays at (1,2,3) with volume factor 4. Times the sound's 0.5 that makes
			// 2, and AudioSource volume is capped at 1.
			SoundInstance instance = new SoundInstance(sound, new Vector3(1, 2, 3), 4f);
			// Time is frozen, so the loop ends only if the sound measures its duration in unscaled
			// time.
			Time.timeScale = 0f;

			for (int i = 0; i < 40 && !instance.HasEnded(); i++)
			{
				instance.Play();
				Step();
			}

			AudioSource[] shots = Object.FindObjectsOfType<AudioSource>();
			// Play is called every step, yet only one AudioSource is made, so an instance plays
			// once until it ends.
			Assert.Single(shots);
			Assert.Equal(new Vector3(1, 2, 3), shots[0].transform.position);
			Assert.Equal(1f, shots[0].volume);
			Assert.True(instance.HasEnded());
			// Update with new values resets the instance, and its next Play makes a second source.
			instance.Update(sound, Vector3.zero, 1f);
			instance.Play();
			Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Length);
			Assert.False(instance.HasEnded());
		}

		[Fact]
		public void MusicKeepsPlayingForTheSameIdSwitchesForAnotherAndStopsForNone()
		{
			MusicManager.Play(MusicManager.MusicId.Forest);
			AudioSource source = Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();
			AudioClip forest = source.clip;
			StepSeconds(1f);
			// The music object outlives the scene load, keeping its source and playback time.
			SceneManager.LoadScene("Level");
			Step();

			MusicManager.Play(MusicManager.MusicId.Forest);
			Assert.Same(forest, source.clip);
			// Playing the same id again does not restart the clip, which is still past 0.9 s.
			Assert.True(source.time > 0.9f);
			Assert.True(source.loop && source.isPlaying);

			MusicManager.Play(MusicManager.MusicId.City);
			Assert.Equal("City", source.clip.name);
			// Another id swaps the clip and starts it from the beginning.
			Assert.True(source.time < 0.01f);

			MusicManager.Play(MusicManager.MusicId.None);
			// MusicId.None stops the music, and a real id starts it again.
			Assert.False(source.isPlaying);
			MusicManager.Play(MusicManager.MusicId.City);
			Assert.True(source.isPlaying);
		}

		// the TV and decorative motion
		[Fact]
		public void TvPausesWithTheSceneAndFadesWithDistance()
		{
			VideoPlayer video = Add<VideoPlayer>();
			video.length = 100;
			Transform listener = new GameObject("Listener").transform;
			// The listener is about 56.6 units from the TV (the square root of 48² + 30²), and
			// after a second the TV's audio volume there reads 0.335.
			listener.position = new Vector3(48, 0, 30);
			MeshRenderer screen = Add<MeshRenderer>();
			screen.material = new Material(Shader.Find("TV"));
			MyVideoPlayer tv = Add<MyVideoPlayer>();
			tv.videoPlayer = video;
			tv.volumeTransform = listener;
			tv.tvMeshRenderer = screen;

			StepSeconds(1f);
			Assert.True(video.isPlaying);
			Assert.Equal(0.335f, video.GetDirectAudioVolume(0), 3);
			// The screen's static mask texture scrolls, so its vertical offset has passed 0.15
			// after a second.
			Assert.True(screen.material.GetTextureOffset("_StaticMaskTex").y > 0.15f);

			Scene.paused = true;
			Step();
			Assert.True(video.isPaused);
			Scene.paused = false;
			Step();
			Assert.True(video.isPlaying);
		}

		[Fact]
		public void DecorationsTurnAtTheirRate()
		{
			RotateObject rotate = Add<RotateObject>();
			GameObject go = new GameObject("Sin");
			go.SetActive(false);
			go.transform.eulerAngles = new Vector3(0, 0, 30);
			SinRotation sin = go.AddComponent<SinRotation>();
			sin.amplitude = new Vector3(0, 0, 20);
			sin.period = 4f;
			go.SetActive(true);

			StepSeconds(1f, 1f / 50f);

			// RotateObject turns 18 degrees about y in one second, its rate being left unset.
			Assert.Equal(18f, rotate.transform.localEulerAngles.y, 1);
			// One second is a quarter of the 4 s period, so the sine peaks and adds the full 20 to
			// the starting 30, giving 50.
			Assert.Equal(50f, go.transform.eulerAngles.z, 1);
		}
	}
}
