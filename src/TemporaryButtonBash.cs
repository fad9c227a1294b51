/*
 * Drives a computer-controlled fighter by publishing a desired combat action and move direction
 * for other code to read. While active, one coroutine alternates a few seconds of random blocking
 * with a burst of random attacks sized by difficulty. A second coroutine sidesteps now and then. A
 * received Hit or Parry pauses both for two to five seconds, and a dealt Parry or Evade sets a
 * short attack cooldown. A non-player combatant trailing by 20 health gets five seconds of rage.
 */
using UnityEngine;
using System.Collections;

public class TemporaryButtonBash : MonoBehaviour
{
    public DifficultySettings difficultySettings;
    public CharacterCombatEvents combatEvents;
    public RangeFinding rangeFinding;

    public HealthStatus myHealthStatus;

    /// <summary>
    /// cooldown holds back attack choices while it runs, and superCooldown times the pause between
    /// Deactivate and Activate.
    /// </summary>
    Timer cooldown;
    Timer superCooldown;

    CombatActionType _desiredActionType = CombatActionType.None;
    public CombatActionType desiredActionType { get { return _desiredActionType; } private set { _desiredActionType = value; } }
    MoveDirectionType _desiredMoveDirection = MoveDirectionType.None;
    public MoveDirectionType desiredMoveDirection { get { return _desiredMoveDirection; } private set { _desiredMoveDirection = value; } }

    public float meanWait = 3f;
    public bool randomBlock = true;
    public bool randomSidestep = true;

    bool inRage;
    bool inRageCooldown;

    /// <summary>
    /// One random draw decides both choices. With chanceAtPowerAttack 0.2 and horVerDistribution
    /// 0.6, r = 0.1 gives a power attack, 0.5 a vertical attack and 0.7 a horizontal attack.
    /// </summary>
    public CombatActionType GetRandomAttack() {
        float r = Random.value;
        float powerChance = difficultySettings.chanceAtPowerAttack;
        if (r < powerChance) return CombatActionType.PowerAttackVertical;
        return r > difficultySettings.horVerDistribution ? CombatActionType.AttackHorizontal : CombatActionType.AttackVertical;
    }

    public MoveDirectionType GetRandomDirection()
    {
        float r = Random.value;
        return r > 0.5f ? MoveDirectionType.Left : MoveDirectionType.Right;
    }

    void Start()
    {
        combatEvents.receiveHitEvent.Subscribe(OnReceiveHitEvent);
        combatEvents.dealHitEvent.Subscribe(OnDealHitEvent);

        // In tutorial mode the behaviour stays idle until Activate is called.
        if (!TutorialMode.tutorialEnabled)
            Activate();
    }

    public void Activate() 
    {
        // Coroutines started by name can be cancelled by name, and stopping them first keeps two
        // calls to Activate from running duplicate loops.
        StopCoroutine("TempButtonBash");
        StopCoroutine("TempSidestepping");
        StartCoroutine("TempButtonBash");
        StartCoroutine("TempSidestepping");
        enabled = true;
    }

    public void Deactivate()
    {
        StopCoroutine("TempButtonBash");
        StopCoroutine("TempSidestepping");
        // Also ends rage and clears both outputs, but leaves cooldown and inRageCooldown as they
        // are.
        StopCoroutine("DoRageMode");
        inRage = false;
        desiredMoveDirection = MoveDirectionType.None;
        desiredActionType = CombatActionType.None;
        enabled = false;
    }

    void OnReceiveHitEvent(CombatHitEvent hitEvent)
    {
        if (hitEvent.contactType == WeaponContacts.WeaponContactType.Parry || hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
        {
            cooldown = new Timer(2.5f);
            StopCoroutine("DoCooldown");
            StartCoroutine("DoCooldown");
        }
    }

    IEnumerator DoCooldown() {
        // Deactivate does not stop this coroutine, so after the pause it can still call Activate.
        Deactivate();
        superCooldown = new Timer(Random.Range(2f,5f));
        while (superCooldown) yield return null;
        Activate();
    }

    void OnDealHitEvent(CombatHitEvent hitEvent)
    {
        if (hitEvent.contactType == WeaponContacts.WeaponContactType.Parry ||  hitEvent.contactType == WeaponContacts.WeaponContactType.Evade)
        {
            cooldown = new Timer(2.5f);
        }
    }

    IEnumerator TempButtonBash() {
        yield return new WaitForSeconds(1f);

        while (true) {

            Timer t = new Timer(Random.Range(2f, 4f));

            while (t)
            {
                // With randomBlock off, this loop just waits frame by frame for the timer and
                // leaves the desired action unchanged.
                if (randomBlock)
                {
                    // Each pass blocks with 20% probability for one to two seconds, or else stays
                    // idle for two seconds; these waits can run past the timer t.
                    if (Random.value < 0.2f)
                    {
                        desiredActionType = CombatActionType.Block;
                        yield return new WaitForSeconds(Random.Range(1f, 2f));
                    }
                    else
                    {
                        desiredActionType = CombatActionType.None;
                        yield return new WaitForSeconds(2f);
                    }
                }
                yield return null;
            }

            t = new Timer(GetRageDuration());

            while (t)
            {
                // During the cooldown the attack phase holds no action, but the burst timer keeps
                // counting.
                while (cooldown)
                {
                    desiredActionType = CombatActionType.None;
                    yield return null;
                }
                if (difficultySettings.agressiveOpponent) desiredActionType = GetRandomAttack();
                else desiredActionType = CombatActionType.None;

                yield return null;
            }
        }
    }

    IEnumerator TempSidestepping() {
        while (true) {
            if (randomSidestep) {
                yield return new WaitForSeconds(Random.Range(2f, 4f));
                _desiredMoveDirection = GetRandomDirection();
                yield return new WaitForSeconds(Random.Range(0.5f, 1f));
                desiredMoveDirection = MoveDirectionType.None;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Sets how long the attack burst lasts for each difficulty; any mode not listed uses 1.5 to 3
    /// seconds.
    /// </summary>
    float GetRageDuration() {
        switch (DifficultyGUI.mainMode) {
            case DifficultyGUI.Mode.Easy:
                return Random.Range(1.5f, 2.5f);
            case DifficultyGUI.Mode.Normal:
                return Random.Range(2, 3f);
            case DifficultyGUI.Mode.Hard:
                return Random.Range(2.5f, 4f);
            case DifficultyGUI.Mode.Epic:
                return Random.Range(3, 5f);
        }
        return Random.Range(1.5f, 3f);
    }

    private Combatant _combatant;
    private Combatant combatant {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<Combatant>(transform); }
    }

    void Update()
    {
        float healthDiff = combatant.opponent.currentHealth - combatant.currentHealth;
        // Rage needs an AI combatant, no rage already running and no rage cooldown. For example,
        // opponent 100 and self 75 gives a difference of 25, which starts it.
        if (!combatant.isPlayer && !inRageCooldown && !inRage && healthDiff >= 20f)
        {
            StartCoroutine("DoRageMode", 5f);
        }
    }

    IEnumerator DoRageMode(float duration)
    {
        inRage = true;
        Timer t = new Timer(duration);
        while (t)
        {
            // Rage rewrites the desired action every frame, alongside whatever TempButtonBash
            // writes.
            if (!cooldown) desiredActionType = GetRandomAttack();
            yield return null;
        }
        inRage = false;
        StartCoroutine("RageCooldown");
    }

    /// <summary>
    /// Blocks a new rage for eight seconds after one ends.
    /// </summary>
    IEnumerator RageCooldown()
    {
        inRageCooldown = true;
        Timer t = new Timer(8f);
        while (t) yield return null;
        inRageCooldown = false;
    }
}
