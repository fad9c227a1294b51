/// <summary>
/// Hit-reaction state. A receiveHitEvent Hit on this combatant with damage of at least
/// minimumDamage sets a mark, records the damage and starts a minDuration timer. IsValid consumes
/// the mark to enter and then holds while AI_TakeHit is busy. A block or lateral move request ends
/// the reaction early, but only once a block is affordable and the minimum time has passed. Behave
/// restarts the action on each new hit, so a second hit replays the reaction with its own damage.
/// </summary>
public class AI_State_TakeHit : AI_BioState, IResettable {
    protected AI_TakeHit _hitAction;
    protected virtual AI_TakeHit hitAction {
        get {
            return _hitAction ?? (_hitAction = combatant.GetComponentInChildren<AI_TakeHit>());
        }
    }

    protected bool justHit = false;
    protected bool newHit = false;

    public float minDuration = 0.3f;
    public float minimumDamage;
    private float weaponDamage;

    public FightingInput combatInput;
    public TravelInput travelInput;
    public ActionPoints blockActionPoints;

    private Timer minimumTimer;

    void Start() {
        combatEvents.receiveHitEvent.Subscribe(OnHitEvent);
    }

    void OnHitEvent(CombatHitEvent hitEvent) {
        if (hitEvent.receiver != combatant) return;

        if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit) {
            if (hitEvent.weaponDamage < minimumDamage) return;

            newHit = true;
            justHit = true; 
            weaponDamage = hitEvent.weaponDamage;
            minimumTimer = new Timer(minDuration);
        }
    }

    public void ResetForRematch() {
        newHit = false;
        justHit = false;
        weaponDamage = 0f;
    }

    public override bool IsValid() {

        // A mark left unconsumed past minDuration is dropped, so a stale hit cannot start a
        // reaction later.
        if (justHit && minimumTimer.expired) {
            justHit = false;
        }

        // Continue only if action wasn't interrupted...
        if (hitAction.isBusy) {

            // Interrupt if player flinched and we're able to block...
            bool blockRequested = FightingInput.IsDefensiveAction(combatInput.combatInput) || TravelInput.IsLateralMove(travelInput.walkInput);
            // With minDuration at 0.3, a block request 0.1 s after the hit is ignored, while one
            // at 0.35 s with a block affordable makes the state exit.
            if (blockActionPoints.CanAfford(CombatActionType.Block) && blockRequested && minimumTimer.expired) {
                return false;
            }

            return true;

        }

        if (justHit) {
            justHit = false;
            return true;
        }

        return false;
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        hitAction.StopAction();
    }

    protected override void OnActivate() {
        base.OnActivate();
        justHit = false;
    }

    public override void Behave() {
        if (newHit) {
			hitAction.StopAction();
            newHit = false;
        }
        base.Behave();
        hitAction.Act(weaponDamage);
    }
}
