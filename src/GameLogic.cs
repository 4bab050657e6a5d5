/*
 * Tracks which player is the target and which the chaser, whether a round is running and who won.
 * StartGame makes the given player the target and its otherPlayer the chaser, and SwitchTarget
 * later swaps them; both then call UpdateRoles, which refreshes every player and bakes the live
 * trails into the saved mesh. Escape, or a Restart call, reloads scene 0 after a short delay.
 */
using UnityEngine;
using System.Collections;

public class GameLogic : MonoBehaviour 
{
	public Player currentTarget;
	public Player currentChaser;
	public Player winner = null;
	public float lastSwitchTime;
	public float startTime;
	
	public AudioClip switchChaserClip;
	public AudioClip gameEndClip;
	
	public bool running = false;

	public void Init () 
	{
		foreach (Player player in Game.playerManager.players)
		{
			player.Init();
		}
	}

	public void StartGame (Player target) 
	{
		running = true;

		currentTarget = target;
		currentChaser = target.otherPlayer;

		Game.visuals.Flash(target.color);

		UpdateRoles();
	}
	
	void Update()
	{
		if (Input.GetKeyDown("escape"))
		{
			Restart();
		}
	}
	
	public void SwitchTarget () 
	{
		// Swaps within one second of the previous one are ignored, so a switch at 10.0 blocks any
		// other until after 11.0.
		if (Time.time - lastSwitchTime > 1)
		{
			GetComponent<AudioSource>().PlayOneShot(switchChaserClip);
			
			Player newTarget = currentChaser;
			currentChaser = currentTarget;
			currentTarget = newTarget;
			
			UpdateRoles();

			// After the swap, the former chaser, now the target, is moved onto the spot of the
			// player it was chasing.
			currentTarget.transform.position = currentChaser.transform.position;

			Point newPoint = currentTarget.MakePoint();
			newPoint.SetBig();

			Game.visuals.Flash(currentTarget.color);

			lastSwitchTime = Time.time;
		}
	}
	
	private void UpdateRoles () 
	{
		foreach (Player player in Game.playerManager.players)
		{
			player.UpdateRole();
		}
		
		Game.trailManager.SaveMesh();
	}
	
	public Player GetStartingPlayer () 
	{
		// Picks whichever player is pressing a direction, picks at random if both are, and returns
		// null if neither is.
		if (Game.playerManager.players[0].playerInput.direction != Vector2.zero && Game.playerManager.players[1].playerInput.direction != Vector2.zero)
		{
			return GetRandomPlayer();
		}
		
		if (Game.playerManager.players[0].playerInput.direction != Vector2.zero)
		{
			return Game.playerManager.players[0];
		}
		
		if (Game.playerManager.players[1].playerInput.direction != Vector2.zero)
		{
			return Game.playerManager.players[1];
		}

		return null;
	}
	
	public Player GetRandomPlayer () 
	{
		return Game.playerManager.players[Random.Range(0, Game.playerManager.players.Length)];
	}
	
	public void Win (Player player) 
	{
		winner = player;
		running = false;

		Game.visuals.Win();
		GetComponent<AudioSource>().PlayOneShot(gameEndClip);
	}

	public void Restart () 
	{
		StartCoroutine(WaitAndRestart());
	}

	IEnumerator WaitAndRestart () 
	{
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(0);
	}
}
