/*
 * Holds inspector-set preset values for one exercise type: weight-loss, stamina and hunger changes
 * kept to the 0–1 range, plus unbounded level and coin gains.
 */
using UnityEngine;
using DevGameArchitecture;

namespace DevGameArchitecture
{
    public class ExerciseHandler : DevMonoBehaviour
    {
        [DevEditorToolbar("Preset Values")]
        public ExerciseTypeEnum exerciseType;
        [Range(0, 1)]
        public float weightLossWhileExercise;
        [Range(0, 1)]
        public float staminaSpendWhileExercise;
        public float levelIncrementWhileExercise;
        [Range(0, 1)]
        public float hungerIncrementAfterExercise;
        public float coinsGainAfterExercise;
    }
}
