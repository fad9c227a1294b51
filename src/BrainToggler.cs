/*
 * Switches a character between player input and AI control. ResetControlMode enables the player
 * travel and fighting inputs for Player1 or Player2, and the AI brain for AI. Awake applies the
 * starting mode, and Update applies it again whenever controlMode changes, whether through
 * SetControlMode or the inspector.
 */
using UnityEngine;

public enum ControlMode
{
	Player1, AI, Player2
}

public class BrainToggler : MonoBehaviour
{

	public ControlMode controlMode = ControlMode.AI;
	public GameObject inputsRoot;

	PlayerTravelInput _playerTravelInput;
	PlayerTravelInput playerTravelInput
	{
		get
		{
			return _playerTravelInput ?? (_playerTravelInput = inputsRoot.GetComponentInChildren<PlayerTravelInput>());
		}
	}

	PlayerFightingInput _playerFightingInput;
	PlayerFightingInput playerFightingInput
	{
		get
		{
			return _playerFightingInput ?? (_playerFightingInput = inputsRoot.GetComponentInChildren<PlayerFightingInput>());
		}
	}

	AITravelInput _aiTravelInput;
	AITravelInput aiTravelInput
	{
		get
		{
			return _aiTravelInput ?? (_aiTravelInput = inputsRoot.GetComponentInChildren<AITravelInput>());
		}
	}

	AI_StatePrioritizer _aiBrain;
	AI_StatePrioritizer aiBrain
	{
		get
		{
			return _aiBrain ?? (_aiBrain = inputsRoot.GetComponentInChildren<AI_StatePrioritizer>());
		}
	}

	void Awake()
	{
		ResetControlMode();
	}

	ControlMode prevMode = ControlMode.AI;

	void Update()
	{
		if(controlMode != prevMode)
		{
			ResetControlMode();
		}
		// Remembering the last seen mode makes ResetControlMode run once per change rather than
		// every frame.
		prevMode = controlMode;
	}

	public void SetControlMode(ControlMode controlMode)
	{
		if(this.controlMode == controlMode) { return; }
		// Only records the mode; the inputs switch on the next Update.
		this.controlMode = controlMode;
	}

	void ResetControlMode()
	{
		bool playerControlled = (controlMode == ControlMode.Player1 || controlMode == ControlMode.Player2) ? true : false;

		playerTravelInput.enabled = playerControlled;
		playerFightingInput.enabled = playerControlled;
		aiBrain.enabled = !playerControlled;
	}

}
