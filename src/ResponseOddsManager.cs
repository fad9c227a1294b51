/*
 * Holds response-odds sets with their counter and evade chances. GetOdds clamps the index to the
 * last set, so index 7 with three sets returns the responseOdds of set 2.
 */
using UnityEngine;
using System;

public class ResponseOddsManager : MonoBehaviour
{
    public ResponseOddsSet[] odds;

    public ResponseOdds[] GetOdds(int index)
    {
        index = Mathf.Min(index, odds.Length - 1);
        return odds[index].responseOdds;
    }

    [Serializable]
    public class ResponseOddsSet
    {
        public ResponseOdds[] responseOdds;
        public float chanceAtCounter = 0.5f;
        public float baseCounterMissChance = 0.5f;
        public float chanceToMissEvadedCounter = 0.6f;
        public float chanceToEvadePowerAttack = 0.6f;
    }

    [Serializable]
    public class ResponseOdds
    {
        public OpponentReading.ResponseType responseType;
        public float odds;
    }
}
