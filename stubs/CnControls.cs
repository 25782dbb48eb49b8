// Stand-in for the CnControls on-screen joystick asset: an axis is the value the host holds in the engine stand-in's input.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
    }
}
