using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    [System.Serializable]
    public class LerpControlledBob
    {
        public float BobDuration;
        public float BobAmount;

        private float m_Offset = 0f;
        
        // provides the offset that can be used
        public float Offset() { return m_Offset; }


        /// <summary>
        /// The offset eases to BobAmount and back, each over BobDuration, advancing by deltaTime
        /// per fixed-update wait. A zero duration skips both loops.
        /// </summary>
        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount, 0f, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // The loop can stop short of zero, so the offset is forced back to neutral.
            m_Offset = 0f;
        }
    }
}
