// Stand-in for the Invector third-person controller asset: the player's health, stamina and death
// flag, and the damage record enemies take (src/AiScript.cs names vDamage with no using line, so
// it stands in the global namespace).
using System;
using UnityEngine;

[Serializable]
public class vDamage
{
    public float damageValue;
}

namespace Invector.CharacterController
{
    public class vThirdPersonController : MonoBehaviour
    {
        public float currentHealth = 100f;
        public float currentStamina = 100f;
        public bool isDead;
    }
}
