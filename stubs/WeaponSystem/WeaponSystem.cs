// Stand-in for the HWR weapon system asset: a weapon controller that counts the shots of each
// slot, and the ObjectPool and AILook components.
using System.Collections.Generic;
using UnityEngine;

namespace HWRWeaponSystem
{
    public class WeaponController : MonoBehaviour
    {
        public int slotCount = 2;
        public int currentSlot;
        public List<int> shots = new List<int>();

        public void LaunchWeapon()
        {
            LaunchWeapon(currentSlot);
        }

        public void LaunchWeapon(int slot)
        {
            if (slot < 0)
            {
                return;
            }
            while (shots.Count <= slot)
            {
                shots.Add(0);
            }
            shots[slot]++;
        }

        public void SwitchWeapon()
        {
            currentSlot = slotCount > 0 ? (currentSlot + 1) % slotCount : 0;
        }
    }

    public class ObjectPool : MonoBehaviour
    {
    }

    public class AILook : MonoBehaviour
    {
    }
}
