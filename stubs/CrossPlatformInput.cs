// Stand-in for the Standard Assets' touch input (CrossPlatformInputManager): the on-screen joystick
// is the host's, which holds an axis with SetAxis; the scripts read it with GetAxis.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
