// Stand-in for the Unity engine: the player loop's calls into the input, physics and IMGUI stand-ins (InputHost, Physics2DHost, GUIHost).
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class HostHooks
    {
        internal static void BeginInputFrame() => InputSystem.InputHost.BeginFrame();
        internal static void SimulatePhysics(float dt) => Physics2DHost.Simulate(dt);
        // Layout, the queued input events of this frame in order, then Repaint.
        internal static void RunGUI(Action invokeAllOnGUI) => GUIHost.RunFrame(invokeAllOnGUI);

        // Clears the input, physics, IMGUI and screen stand-ins' state (PlayerLoopHost.Reset) where they offer a static Reset().
        static readonly string[] s_Resettable = { "UnityEngine.InputSystem.InputHost", "UnityEngine.Physics2DHost", "UnityEngine.GUIHost", "UnityEngine.Screen" };
        internal static void Reset()
        {
            foreach (string name in s_Resettable)
                typeof(HostHooks).Assembly.GetType(name)?.GetMethod("Reset", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
        }
    }
}
