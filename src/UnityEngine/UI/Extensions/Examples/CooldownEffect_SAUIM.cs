/*
 * Sets a soft mask's cutoff each frame from a cooldown button's elapsed time over its timeout,
 * e.g. 3 of 6 seconds gives 0.5; Mathf.Lerp clamps, so overruns stay at 1.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{
    [RequireComponent(typeof(SoftMaskScript))]
    public class CooldownEffect_SAUIM : MonoBehaviour
    {
        public CooldownButton cooldown;

        private SoftMaskScript sauim;
        private void Start()
        {
            if (cooldown == null) Debug.LogError("Missing Cooldown Button assignment");
            if (sauim == null) sauim = GetComponent<SoftMaskScript>();
        }

        private void Update()
        {
            sauim.CutOff = Mathf.Lerp(0f, 1f, cooldown.CooldownTimeElapsed / cooldown.CooldownTimeout);
        }
    }
}
