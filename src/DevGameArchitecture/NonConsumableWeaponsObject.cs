/*
 * Asset that holds the non-consumable weapon records and their levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    public class NonConsumableWeaponsObject : ScriptableObject
    {
        public List<NonConsumableWeapon> nonConsumableWeaponsList;
    }
}
