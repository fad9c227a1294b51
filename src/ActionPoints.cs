/*
 * Pool of action points that starts full and is kept between 0 and maxPoints by the property
 * setter. Spending or emptying the pool restarts a Recharge coroutine that adds one point every
 * rechargeTime / maxPoints seconds until the pool is full. Refund fills the pool at once and stops
 * recharging.
 */
using System;
using System.Collections;
using UnityEngine;

[Obsolete]
public class ActionPoints : MonoBehaviour {
    [SerializeField] private int _actionPoints;

    public int maxPoints = 10;
    public int blockCost = 5;
    public string description = "ACTION POINTS";

    public float rechargeTime = 1;

    private float timePerPoint { // Number of seconds per action point...
        // The defaults give 1 / 10 = 0.1 s per point, so refilling from empty takes rechargeTime,
        // which is 1 s.
        get { return rechargeTime / maxPoints; }
    }

    public int actionPoints {
        get { return _actionPoints; }
        private set {
            _actionPoints = Mathf.Clamp(value, 0, maxPoints);
        }
    }

    void Start() {
        actionPoints = maxPoints;
    }

    public int CalculateCost(CombatActionType combatAction) {
        if (FightingInput.IsOffensiveAction(combatAction)) {
            return maxPoints;
        } else if (FightingInput.IsDefensiveAction(combatAction)) {
            return blockCost;
        } else return 0;
    }

    public bool CanAfford(CombatActionType combatAction) {
        // Affordability depends only on the pool being full; the action passed in plays no part.
        return actionPoints == maxPoints;
    }

    public void Deduct(CombatActionType combatAction) {
        var cost = CalculateCost(combatAction);

        actionPoints -= cost;

        if (actionPoints < 0) actionPoints = 0;

        // Restarting keeps a single recharge loop running and restarts its wait for the next
        // point.
        StopCoroutine("Recharge");
        StartCoroutine("Recharge");
    }

    public void Deplete(CombatActionType combatAction) {

        actionPoints = 0;
        StopCoroutine("Recharge");
        StartCoroutine("Recharge");
    }

    public void Refund() {
        StopCoroutine("Recharge");
        actionPoints = maxPoints;
    }

    public void Award(CombatActionType combatAction) {
        if (combatAction == CombatActionType.Parry) {
            Debug.Log("Awarded 6 bonus points for successful parry!!!");
            // The setter clamps, so a parry at 5 of 10 points gives 10, not 11.
            actionPoints += 6;
        }
    }

    IEnumerator Recharge() {
        while (actionPoints < maxPoints) {
            var t = new Timer(timePerPoint);
            while (t) {
                yield return null;
            }
            actionPoints++;
        }
    }
}
