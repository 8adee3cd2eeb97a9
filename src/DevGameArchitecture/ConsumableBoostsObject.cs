/*
 * Asset that holds a list of consumable boost records.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    public class ConsumableBoostsObject : ScriptableObject
    {
        public List<ConsumableBoosts> consumableBoostsList;
    }
}
