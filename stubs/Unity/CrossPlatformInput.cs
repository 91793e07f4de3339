// Stand-in for the Standard Assets' cross-platform input (UnityStandardAssets.CrossPlatformInput):
// virtual buttons that the host presses; a press is down for the one frame that follows.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, int> pressedInFrame = new Dictionary<string, int>();

        public static bool GetButtonDown(string name)
        {
            return pressedInFrame.TryGetValue(name, out int frame) && Engine.frame == frame + 1;
        }

        /// <summary>The host presses a button: it is down during the next frame.</summary>
        public static void PressButton(string name) { pressedInFrame[name] = Engine.frame; }
    }
}
