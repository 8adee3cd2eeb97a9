using UnityEngine;
using System.Collections.Generic;

namespace DevGameArchitecture
{
    /// <summary>
    /// It is responsible for handling food management
    /// </summary>
    public class FoodHandler : DevGameArchitecture.DevMonoBehaviour
    {
        /// <summary>
        /// Inspector-filled list of the food items on offer.
        /// </summary>
        public List<FoodItem> foodShopList;
    }
}
