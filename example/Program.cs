// The start of Bug Academy: does the host's part (what the Unity engine would do) for one level, Fly_Tutorial, and no
// more. It builds the objects the level's scene would hold, steps frames with the engine stand-in's loop, sets keys on
// the Rewired keyboard as a player's hands would, sends the exit pipe's trigger as the engine's physics would, and
// prints what the game computed. Usage: Example [data folder] [move keys, e.g. D+W or D+W+Space]
using System;
using System.Collections.Generic;
using System.IO;
using BugAcademy;
using Keyboard = Rewired.Keyboard;
using ReInput = Rewired.ReInput;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

const float dt = 1f / 30f;
string dataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "bugacademy-" + Guid.NewGuid().ToString("N"));
string[] moveKeys = (args.Length > 1 ? args[1] : "D+W").Split('+');
foreach (string key in moveKeys)
{
	if (ReInput.controllers.Keyboard.GetElementIdentifierByName(key) == null)
	{
		Console.Error.WriteLine("No key '" + key + "' on the keyboard. Usage: Example [data folder] [move keys, e.g. D+W or D+W+Space]");
		return 1;
	}
}
// persistentDataPath (gp.dat, PlayerPrefs.txt) is read from here, so it is set before the engine is touched.
Environment.SetEnvironmentVariable("BUGACADEMY_DATA_PATH", dataPath);
Console.WriteLine("Data folder: " + Application.persistentDataPath);

// The engine opens the level's scene.
SceneManager.LoadScene("Fly_Tutorial");
EngineLoop.Step(dt);

// The scene's objects get their fields before any Awake: they are built under an inactive root, activated at the end.
GameObject scene = new GameObject("Fly_Tutorial");
scene.SetActive(false);

GameObject Child(string name, Transform parent, Vector3 position = default)
{
	GameObject gameObject = new GameObject(name);
	gameObject.transform.SetParent(parent, false);
	gameObject.transform.localPosition = position;
	return gameObject;
}
T Add<T>(string name, Transform parent, Vector3 position = default) where T : Component
{
	return Child(name, parent, position).AddComponent<T>();
}
T Area<T>(string name, Transform parent, Vector3 size) where T : Component
{
	T area = Add<T>(name, parent);
	area.gameObject.AddComponent<BoxCollider>().size = size;
	area.GetComponent<BoxCollider>().isTrigger = true;
	return area;
}
LevelPipeActiveObject Pipe(string name, Vector3 position, bool open)
{
	LevelPipeActiveObject pipe = Add<LevelPipeActiveObject>(name, scene.transform, position);
	pipe.alwaysActivated = open;
	pipe.localSpawnPoint = new Vector3(0f, 1f, 0f);
	pipe.exitObject = Child("Exit", pipe.transform);
	pipe.enterObject = Child("Enter", pipe.transform);
	pipe.lidObject = Add<ActiveObject>("Lid", pipe.transform);
	pipe.exitCountArea = Area<ColliderCountArea>("ExitArea", pipe.transform, new Vector3(4f, 4f, 4f));
	pipe.enterCountArea = Area<ColliderCountArea>("EnterArea", pipe.transform, new Vector3(4f, 4f, 4f));
	pipe.iddleCountArea = Area<ColliderCountArea>("IdleArea", pipe.transform, new Vector3(8f, 8f, 8f));
	pipe.destroyArea = Area<DestroyActivator>("DestroyArea", pipe.transform, new Vector3(3f, 3f, 3f));
	pipe.destroyArea.type = DynamicObject.Type.Bug;
	return pipe;
}

// The Fly prefab: body with collider, wing force, sprite bodies. Its rigidbody floats (the wings carry it) with air drag.
// Like a prefab asset it is active, yet kept out of the world under an inactive holder, so its clone wakes in Instantiate.
GameObject prefabs = new GameObject("Prefabs");
prefabs.SetActive(false);
GameObject flyPrefab = Child("Fly", prefabs.transform);
Rigidbody flyRigidbody = flyPrefab.AddComponent<Rigidbody>();
flyRigidbody.useGravity = false;
flyRigidbody.drag = 5f;
flyPrefab.AddComponent<SphereCollider>().radius = 0.5f;
flyPrefab.AddComponent<ConstantForce>();
Fly flyPrefabBug = flyPrefab.AddComponent<Fly>();
flyPrefabBug.type = DynamicObject.Type.Bug;
flyPrefabBug.sprintStrength = 2000f;
flyPrefabBug.wings = new List<Wing> { flyPrefab.AddComponent<Wing>() };
flyPrefabBug.body = Add<BugBody>("Body", flyPrefab.transform);
flyPrefabBug.body.bodyNormal = Child("Normal", flyPrefabBug.body.transform);
flyPrefabBug.body.bodyHappy = Child("Happy", flyPrefabBug.body.transform);
flyPrefabBug.body.bodySleeping = Child("Sleeping", flyPrefabBug.body.transform);

// Camera, player, HUD, instructions, transition panels, pipes and the level itself.
FollowCamera followCamera = Add<FollowCamera>("Camera", scene.transform, new Vector3(0f, 2f, -20f));
followCamera.gameObject.AddComponent<Camera>();
followCamera.gameObject.AddComponent<Rigidbody>().useGravity = false;
followCamera.springJoint = followCamera.gameObject.AddComponent<SpringJoint>();
followCamera.cameraPosition = new Vector3(0f, 2f, -20f);
Player player = Add<Player>("Player", scene.transform);
player.followCamera = followCamera;

GameObject canvas = Child("Canvas", scene.transform);
StatsPanel timeStats = Add<StatsPanel>("TimeStats", canvas.transform);
TMP_Text timeLabel = Add<TextMeshProUGUI>("Label", timeStats.transform);
StatsPanel pointsStats = Add<StatsPanel>("PointsStats", canvas.transform);
Add<TextMeshProUGUI>("Label", pointsStats.transform);
GameObject instructions = Child("InstructionsPanel", canvas.transform);
instructions.SetActive(false);
AnimatedPanels panels = Add<AnimatedPanels>("AnimatedPanels", canvas.transform);
panels.irisPanel = Child("Iris", panels.transform);
panels.countdownPanel = Child("Countdown", panels.transform);

LevelPipeActiveObject entryPipe = Pipe("EntryPipe", new Vector3(0f, 0f, 0f), false);
LevelPipeActiveObject exitPipe = Pipe("ExitPipe", new Vector3(45f, 45f, 0f), true);

LevelScene level = scene.AddComponent<LevelScene>();
level.levelId = LevelScene.LevelID.Fly_Tutorial;
level.player = player;
level.mainBugPrefab = flyPrefabBug;
level.entryPipe = entryPipe;
level.pipes = new List<LevelPipeActiveObject> { entryPipe, exitPipe };
level.timeStats = timeStats;
level.pointsStats = pointsStats;
level.levelInstructionsPanel = instructions;
level.animatedPanels = panels;
scene.SetActive(true);

// Frames. Once the iris has opened the player presses Return on the instructions, waits out the countdown (22 s),
// then holds the move keys.
Keyboard keyboard = ReInput.controllers.Keyboard;
BoxCollider pipeArea = exitPipe.destroyArea.GetComponent<BoxCollider>();
string hud = timeLabel.text;
bool exited = false;
float seconds = 0f;
for (int frame = 0; SceneManager.GetActiveScene().name == "Fly_Tutorial" && seconds < 120f; frame++, seconds += dt)
{
	keyboard.SetButton("Return", frame == 60);
	foreach (string key in moveKeys)
		keyboard.SetButton(key, seconds >= 24.5f);
	EngineLoop.Step(dt);
	if (timeLabel != null)
		hud = timeLabel.text;

	Bug fly = player.mainBug;
	if (fly != null && frame % (seconds < 24.5f ? 150 : 15) == 0)
		Console.WriteLine($"t={seconds,5:0.0}s  instructions={(instructions != null && instructions.activeSelf ? "shown" : "closed")}  fly at {fly.transform.position}  camera anchor at {followCamera.springJoint.connectedAnchor}  HUD {hud}");
	// The engine's physics: the fly's collider enters the exit pipe's destroy area.
	if (!exited && fly != null && fly.GetComponent<Collider>().bounds.Intersects(pipeArea.bounds))
	{
		exited = true;
		Console.WriteLine($"t={seconds,5:0.0}s  fly enters the exit pipe at {fly.transform.position}");
		pipeArea.gameObject.SendMessage("OnTriggerEnter", fly.GetComponent<Collider>());
	}
}
keyboard.ReleaseAll();

LevelProgress best = GameProgress.Instance.GetLevelProgress(LevelScene.LevelID.Fly_Tutorial);
LevelProgress stored = GameProgress.Load()?.GetLevelProgress(LevelScene.LevelID.Fly_Tutorial);
Console.WriteLine("Move keys held: " + string.Join("+", moveKeys));
Console.WriteLine("HUD time: " + hud);
Console.WriteLine("Stars: " + (best != null ? best.stars.ToString() : "none (level not finished)"));
Console.WriteLine("Best stored in " + Path.Combine(Application.persistentDataPath, "gp.dat") + ": " + (stored != null ? stored.timeStringShort + " (" + stored.stars + " stars)" : "none"));
Console.WriteLine("Next scene: " + SceneManager.GetActiveScene().name);
return 0;
