// Stand-in for the racing kit (namespace RGSK), not a rebuild: the race's state, its start countdown
// and pause, and the player's car respawn. No car physics.
using System.Collections;
using UnityEngine;

namespace RGSK
{
	public class RaceManager : MonoBehaviour
	{
		public enum RaceState { StartingGrid, Racing, Paused }
		public static RaceManager instance;
		public RaceState _raceState = RaceState.StartingGrid;
		public float countdown = 3f;

		void Awake() { instance = this; }
		void Start() { StartCoroutine(Countdown()); }

		IEnumerator Countdown()
		{
			yield return new WaitForSeconds(countdown);
			_raceState = RaceState.Racing;
			GameConstantLocal.isEnd = false;
			Debug.Log("Race: GO!");
		}

		/// <summary>Pauses with the time scale at 0, or goes back to racing at 1.</summary>
		public void PauseRace()
		{
			bool pause = _raceState != RaceState.Paused;
			_raceState = pause ? RaceState.Paused : RaceState.Racing;
			Time.timeScale = pause ? 0f : 1f;
		}
	}

	/// <summary>On the car tagged Player.</summary>
	public class PlayerControl : MonoBehaviour
	{
		Vector3 checkpoint;

		void Start() { checkpoint = transform.position; }

		/// <summary>Back to the last checkpoint: the place where the race started the car.</summary>
		public void Respawn()
		{
			transform.position = checkpoint;
			Debug.Log("Race: car respawns at " + checkpoint);
		}
	}
}
