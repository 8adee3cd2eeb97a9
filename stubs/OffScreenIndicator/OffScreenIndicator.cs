// Stand-in for the Off Screen Indicator asset: keeps the list of tracked targets, drawing nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Ralnetia
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public List<FixedTarget> targets = new List<FixedTarget>();

        public void AddIndicator(Transform target, int indicatorID)
        {
            FixedTarget entry = targets.Find(t => ReferenceEquals(t.target, target));
            if (entry == null)
            {
                entry = new FixedTarget();
                entry.target = target;
                targets.Add(entry);
            }
            entry.indicatorID = indicatorID;
        }

        public void RemoveIndicator(Transform target)
        {
            targets.RemoveAll(t => ReferenceEquals(t.target, target));
        }
    }
}
