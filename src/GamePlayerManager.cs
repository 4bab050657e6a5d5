/*
 * Holds the two players; players stays null until Init runs.
 */
using UnityEngine;

public class GamePlayerManager : MonoBehaviour 
{
	public Player[] players {get;private set;}

	public Player playerOne;
	public Player playerTwo;

	public void Init () 
	{
		players = new Player[]{playerOne, playerTwo};
	}
}
