/*
 * Asset that holds a list of consumable boost UI records.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    public class ConsumableBoostsUIObject : ScriptableObject
    {
        public List<ConsumableBoostsUI> consumableBoostsUIList;
    }
}
