/*
 * Asset that holds weapon UI records, each pairing an ID with an icon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    public class NonConsumableWeaponsUIObject : ScriptableObject
    {
        public List<NonConsumableWeaponsUI> nonConsumableWeaponsUIList;
    }
}
