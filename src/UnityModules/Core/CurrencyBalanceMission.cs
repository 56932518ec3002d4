/*
 * Mission completed when a currency balance reaches a threshold; the gate is built before
 * SubscribeToEvents because Mission's subscription attaches its handler to Gate, which would be
 * null otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityModules.Core
{
    public class CurrencyBalanceMission : Mission
    {
        public CurrencyBalanceMission(string _Name, List<Reward> _Rewards, VirtualCurrency currency, int threshold)
            : base(_Name, _Rewards)
        {
            Currency = currency;
            Threshold = threshold;
            Gate = new CurrencyBalanceGate(_Name, currency, Threshold);
            SubscribeToEvents();
        }

        public int Threshold { get; private set; }
        public VirtualCurrency Currency { get; private set; }
    }
}
