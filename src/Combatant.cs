/*
 * Acts as the central component of one fighter. It caches the HealthStatus and BrainToggler found
 * below it, mirrors the latest combat action and move direction by subscribing to its combat
 * events in Start, and forwards weapon impacts to those events. Control mode, player status and
 * health are read through the cached components, and the opponent stays null until SetOpponent is
 * called.
 */
using UnityEngine;

public class Combatant : MonoBehaviour
{
	public enum Colour
	{
		Red, Blue
	}

	/// <summary>
	/// Assigned by CombatantManager.AssignColours rather than in the inspector.
	/// </summary>
	[HideInInspector]
	public Colour colour;

	Transform _trans;
	public Transform trans
	{
		get
		{
			if(_trans == null) { _trans = transform; }
			return _trans;
		}
	}

	public Transform positionTransform;

	public CharacterCombatEvents combatEvents;

	CombatActionType _currentCombatAction = CombatActionType.None;
	public CombatActionType currentCombatAction
	{
		get { return _currentCombatAction; }
		private set { _currentCombatAction = value; }
	}
	MoveDirectionType _currentMoveDirection = MoveDirectionType.None;
	public MoveDirectionType currentMoveDirection
	{
		get { return _currentMoveDirection; }
		private set { _currentMoveDirection = value; }
	}

	HealthStatus _healthStatus;
	public HealthStatus healthStatus
	{
		get
		{
			return _healthStatus ?? (_healthStatus = GetComponentInChildren<HealthStatus>());
		}
	}

	BrainToggler _brainToggler;
	BrainToggler brainToggler
	{
		get
		{
			return _brainToggler ?? (_brainToggler = GetComponentInChildren<BrainToggler>());
		}
	}

	/// <summary>
	/// Position comes from positionTransform, while forward and right come from this object's own
	/// transform.
	/// </summary>
	public Vector3 worldPosition	{ get { return positionTransform.position; } }
	public Vector3 forward			{ get { return trans.forward; } }
	public Vector3 right			{ get { return trans.right; } }
	
	public float currentHealth { get { return healthStatus.health; } }

	public Combatant opponent { get; private set; }

	public bool isPlayer 
	{ 
		get
		{
			// Player1 and Player2 both count as player-controlled.
			return (brainToggler.controlMode == ControlMode.Player1 || brainToggler.controlMode == ControlMode.Player2) ? true : false;
		}
	}

	public ControlMode controlMode
	{
		get { return brainToggler.controlMode; }
	}

	public void SetOpponent(Combatant opponent)
	{
		this.opponent = opponent;
	}

	public void OnDealWeaponImpact(CombatHitEvent hitEvent)
	{
		// Dealt hits are routed through combatEvents, which also reports them globally.
		combatEvents.OnDealHitEvent(hitEvent);
	}

	public void OnReceiveWeaponImpact(CombatHitEvent hitEvent)
	{
		combatEvents.OnReceiveHitEvent(hitEvent);
	}

	void Start()
	{
		combatEvents.combatEvent.Subscribe(OnCombatEvent);
		combatEvents.movementEvent.Subscribe(OnMovementEvent);
	}

	void OnCombatEvent(CombatActionType combatAction)
	{
		currentCombatAction = combatAction;
	}

	void OnMovementEvent(MoveDirectionType moveDirection)
	{
		currentMoveDirection = moveDirection;
	}

}
