/*
 * Asset that holds weapon part records with price and upgrade factor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DevGameArchitecture
{
    public class NonConsumableWeaponPartsObject : ScriptableObject
    {
        public List<NonConsumableWeaponParts> nonConsumableWeaponPartsList;
    }
}
