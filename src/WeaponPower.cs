/*
 * Tracks a power count that goes up by one for each used counter window. It returns to zero on any
 * Hit dealt or received, on a lost counter window, or two seconds after the last increase.
 */
using UnityEngine;
using System.Collections;

public class WeaponPower : MonoBehaviour
{
    public CharacterCombatEvents combatEvents;
    public ParryCounterWindow parryCounterWindow;

    public Transform sweetSpot;
    public Transform connectionPoint;

    public float[] damageTiers = new float[] { 10, 15, 30 };
    public float currentDamage
    {
        get { return damageTiers[0]; }
    }

    public int power;


    // Use this for initialization
    void Start()
    {
        combatEvents.dealHitEvent.Subscribe(OnDealHit);
        combatEvents.receiveHitEvent.Subscribe(OnReceiveHit);
        combatEvents.counterWindowEvent.Subscribe(OnCounterWindow);
    }

    void OnDealHit(CombatHitEvent hitEvent)
    {
        if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
            power = 0;
    }

    void OnReceiveHit(CombatHitEvent hitEvent)
    {
        if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
            power = 0;
    }

    void OnCounterWindow(CounterEvent counterEvent)
    {
        if (counterEvent == CounterEvent.Used)
        {
            power++;
            Powerup();
        }
        else if (counterEvent == CounterEvent.Lost)
        {
            power = 0;
        }
    }

    void Powerup()
    {
        // Restarting the coroutine gives each new counter the full two seconds again, so counters
        // chained within two seconds keep the count rising.
        StopCoroutine("WaitAndPowerdown");
        StartCoroutine("WaitAndPowerdown");
    }

    IEnumerator WaitAndPowerdown()
    {
        Timer t = new Timer(2f);
        while (t)
        {
            yield return null;
        }
        power = 0;
    }
}
