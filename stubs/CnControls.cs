// Stand-in for the on-screen controls plug-in (CnControls): a button reads as down in the frame after
// the host pressed it ("button NAME").
using UnityEngine;

namespace CnControls {
    public static class CnInputManager {
        public static bool GetButtonDown(string buttonName) => Engine.Down("button " + buttonName);
    }
}
