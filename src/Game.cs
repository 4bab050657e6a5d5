/*
 * Holds the game's components in statics for other scripts and decides when play starts and ends.
 * Awake fetches the sibling components and runs their Init, and each Update starts play once
 * GetStartingPlayer names someone, or gives the target the win after winTime seconds without a
 * switch.
 */
using UnityEngine;

public class Game : MonoBehaviour 
{
	public static GameLogic logic;
	public static GamePlayerManager playerManager;
	public static GameVisuals visuals;
	public static GameTrailManager trailManager;

	public float winTime = 10;

	void Awake () 
	{
		logic = GetComponent<GameLogic>();
		playerManager = GetComponent<GamePlayerManager>();
		visuals = GetComponent<GameVisuals>();
		trailManager = GetComponent<GameTrailManager>();

		// Players is null until the player manager's Init runs, so it goes first.
		playerManager.Init();
		logic.Init();
		visuals.Init();
		trailManager.Init();
	}

	void Update () 
	{
		if (!logic.running && logic.winner == null)
		{
			Player startingPlayer = logic.GetStartingPlayer();

			if (startingPlayer != null)
			{
				logic.startTime = Time.time;
				logic.StartGame(startingPlayer);
			}
		}
		else if (logic.running && Time.time - Mathf.Max(logic.startTime, logic.lastSwitchTime) > winTime)
		{
			logic.Win(logic.currentTarget);
		}
	}
}
