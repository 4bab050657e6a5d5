// The engine's part: builds level 0 as the scene holds it, runs 60 frames a second, feeds the devices from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Input kinds passed to Load, kept here because BuildLevel runs as a level action with no
	/// arguments.
	/// </summary>
	static string one, two;
	/// <summary>
	/// Kept in the scene as an ordinary object, so Line subtracts one from the Point count.
	/// </summary>
	static Point pointPrefab;

	public static void Main(string[] args)
	{
		// args[0] and args[1] choose the two players' input kinds; an optional third argument
		// gives the seconds to simulate, 20 if absent.
		Load(args[0], args[1]);
		Run(Console.In, args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 20);
	}

	public static void Load(string playerOne, string playerTwo)
	{
		(one, two) = (playerOne, playerTwo);
		(Time.time, Input.acceleration, Input.touches) = (0, default, new Touch[0]);
		// The engine's statics outlive a load, so time, tilt, touches and axes are reset before
		// the level is rebuilt.
		Input.axes.Clear();
		Application.levels = new Action[] { BuildLevel };
		// LoadLevel builds a fresh scene with BuildLevel and then calls Awake on every
		// MonoBehaviour, so every component and link set below exists before any Awake runs.
		Application.LoadLevel(0);
	}

	static void BuildLevel()
	{
		new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		GameObject trailMeshPrefab = new GameObject("TrailMesh");
		trailMeshPrefab.AddComponent<MeshFilter>();
		pointPrefab = new GameObject("Point").AddComponent<Point>();
		Player playerOne = MakePlayer("PlayerOne", one, 1, new Vector3(-20, 0, 0), new Color(1, 0.3f, 0.2f));
		Player playerTwo = MakePlayer("PlayerTwo", two, 2, new Vector3(20, 0, 0), new Color(0.2f, 0.5f, 1));
		(playerOne.otherPlayer, playerTwo.otherPlayer) = (playerTwo, playerOne);

		GameObject game = new GameObject("Game");
		game.AddComponent<AudioSource>();
		GameLogic logic = game.AddComponent<GameLogic>();
		logic.switchChaserClip = new AudioClip { name = "switch" };
		logic.gameEndClip = new AudioClip { name = "end" };
		GamePlayerManager playerManager = game.AddComponent<GamePlayerManager>();
		(playerManager.playerOne, playerManager.playerTwo) = (playerOne, playerTwo);
		game.AddComponent<GameVisuals>();
		game.AddComponent<GameTrailManager>().trailMeshPrefab = trailMeshPrefab;
		game.AddComponent<Game>();
	}

	static Player MakePlayer(string name, string input, int id, Vector3 position, Color color)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = position;
		Player player = gameObject.AddComponent<Player>();
		(player.color, player.pointPrefab) = (color, pointPrefab);
		gameObject.AddComponent<Trail>().startColor = color;
		if (input == "keyboard") gameObject.AddComponent<KeyboardPlayerInput>().id = id;
		if (input == "bot") gameObject.AddComponent<BotPlayerInput>();
		if (input == "tilt") gameObject.AddComponent<TiltPlayerInput>();
		if (input == "touch")
		{
			AreaPad pad = gameObject.AddComponent<AreaPad>();
			// Player one's pad covers the left half of the screen and player two's the right; with
			// a 1280 pixel width, a touch at x 900 gives about 0.70 and lands only in player two's
			// half.
			pad.area = new Rect { x = id == 1 ? 0 : 0.5f, width = 0.5f, height = 1 };
			gameObject.AddComponent<TouchPlayerInput>().pad = pad;
		}
		return player;
	}

	// Each line: <seconds> axis <name> <value> | key <name> | tilt <x> <y> | touch <x> <y> | release
	public static void Run(TextReader input, float seconds)
	{
		// Makes float.Parse and the number formatting in Line use a dot as the decimal point on
		// any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Lines are split into words and blank ones dropped; only the head of the queue is
		// checked, so lines must be in time order.
		var lines = new Queue<string[]>(input.ReadToEnd().Split('\n').Select(l => l.Trim().Split(' ')).Where(w => w[0] != ""));
		// Input times count from the start of this call, so each Run starts its script at 0 even
		// after earlier runs.
		float start = Time.time;
		string last = null;
		// One frame per sixtieth of a second: 0.1 seconds gives 6 frames.
		for (int frame = 1; frame <= seconds * 60; frame++)
		{
			while (lines.Count > 0 && float.Parse(lines.Peek()[0]) <= Time.time - start) Feed(lines.Dequeue());
			// Lines whose time has come are fed before the step, so a line at 0 acts in the first
			// frame.
			Application.Step(1 / 60f);
			// A touch counts as Began for one frame only; after the step it stays Stationary until
			// Feed moves or releases it.
			if (Input.touches.Length > 0) Input.touches[0].phase = TouchPhase.Stationary;
			string state = State();
			if (state != last || frame % 60 == 0) Console.WriteLine(Line());
			last = state;
		}
	}

	static void Feed(string[] w)
	{
		float F(int i) => float.Parse(w[i]);
		if (w[1] == "axis") Input.axes[w[2]] = F(3);
		if (w[1] == "key") Input.keysDown.Add(w[2]);
		if (w[1] == "tilt") Input.acceleration = new Vector3(F(2), F(3), 0);
		if (w[1] == "touch")
		{
			// A touch event with no touch down starts one; a later one moves the same finger,
			// fingerId 0.
			TouchPhase phase = Input.touches.Length == 0 ? TouchPhase.Began : TouchPhase.Moved;
			Input.touches = new[] { new Touch { position = new Vector2(F(2), F(3)), phase = phase } };
		}
		if (w[1] == "release") Input.touches = new Touch[0];
	}

	public static string State()
	{
		GameLogic logic = Game.logic;
		if (logic.winner != null) return "winner " + logic.winner.gameObject.name;
		return logic.running ? $"target {logic.currentTarget.gameObject.name} chaser {logic.currentChaser.gameObject.name}" : "waiting";
	}

	/// <summary>
	/// Returns the mesh of the first MeshFilter on an object of that name; First throws if there is
	/// none.
	/// </summary>
	public static Mesh TrailMesh(string name) => ((MeshFilter[])UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter))).First(f => f.gameObject.name == name).mesh;

	static string Line()
	{
		Camera cam = Camera.main;
		Color c = cam.backgroundColor;
		return $"{Time.time:F2} {State()} {V(Game.playerManager.playerOne)} {V(Game.playerManager.playerTwo)}"
			+ $" saved {TrailMesh("SavedTrailMeshObj").vertexCount} live {TrailMesh("CurrentTrailMeshObj").vertexCount}"
			+ $" points {UnityEngine.Object.FindObjectsOfType(typeof(Point)).Length - 1}"
			+ $" camera {V(cam)} {cam.orthographicSize:F1} background {c.r:F2},{c.g:F2},{c.b:F2}";
	}

	static string V(Component c) => $"({c.transform.position.x:F1},{c.transform.position.y:F1})";
}
