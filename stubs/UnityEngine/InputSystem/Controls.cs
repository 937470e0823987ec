// Stand-in for the Unity engine: the Input System's controls (buttons, keys, axes, sticks, d-pads, touches) and ReadOnlyArray,
// written from the project's callers. Their state comes from the Player's input script through InputHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public partial class InputControl
    {
        internal InputDevice m_Device;
        public string name { get; internal set; } = "";
        public string displayName { get; internal set; } = "";
        public InputDevice device => m_Device;
        /// <summary>
        /// A control nested inside another, such as the x of a Vector2Control or the up of a stick,
        /// never gets a device here, so its device is null and its path is just "/x"; Unity gives
        /// every child control its device and a full path through its parent, as
        /// "/Mouse/position/x".
        /// </summary>
        public string path => m_Device == null || ReferenceEquals(m_Device, this) ? "/" + name : "/" + m_Device.name + "/" + name;
        public override string ToString() => path;
    }
    public abstract partial class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public partial class AxisControl : InputControl<float>
    {
        internal float m_Value;
        public override float ReadValue() => m_Value;
    }

    /// <summary>Pressed at 0.5 and above; wasPressedThisFrame holds for the input frame (InputHost.BeginFrame) in which it went down.</summary>
    public partial class ButtonControl : AxisControl
    {
        internal int m_PressFrame = -1;
        public bool isPressed => m_Value >= 0.5f;
        public bool wasPressedThisFrame => m_PressFrame == InputHost.s_Frame;
        internal virtual void Set(float value)
        {
            bool was = isPressed;
            m_Value = value;
            if (!was && isPressed) m_PressFrame = InputHost.s_Frame;
        }
    }

    public partial class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }

    public partial class IntegerControl : InputControl<int>
    {
        internal int m_Value;
        public override int ReadValue() => m_Value;
    }

    public partial class Vector2Control : InputControl<Vector2>
    {
        public AxisControl x { get; } = new AxisControl { name = "x" };
        public AxisControl y { get; } = new AxisControl { name = "y" };
        public override Vector2 ReadValue() => new Vector2(x.m_Value, y.m_Value);
        internal void Set(Vector2 value) { x.m_Value = value.x; y.m_Value = value.y; }
    }

    /// <summary>A stick or d-pad whose four directions are buttons; x and y follow them.</summary>
    public partial class DpadControl : Vector2Control
    {
        public ButtonControl up { get; } = new Direction { name = "up" };
        public ButtonControl down { get; } = new Direction { name = "down" };
        public ButtonControl left { get; } = new Direction { name = "left" };
        public ButtonControl right { get; } = new Direction { name = "right" };
        /// <summary>
        /// In Unity a stick's up, down, left and right are buttons read from its x and y axes; here
        /// every stick, as a DpadControl, works the other way, and x and y are set only by setting
        /// its direction buttons.
        /// </summary>
        public DpadControl() { foreach (ButtonControl b in new[] { up, down, left, right }) ((Direction)b).m_Owner = this; }
        sealed class Direction : ButtonControl
        {
            internal DpadControl m_Owner;
            internal override void Set(float value) { base.Set(value); m_Owner.Set(new Vector2(m_Owner.right.m_Value - m_Owner.left.m_Value, m_Owner.up.m_Value - m_Owner.down.m_Value)); }
        }
    }
    public partial class StickControl : DpadControl { }

    public partial class TouchControl : InputControl
    {
        public ButtonControl press { get; } = new ButtonControl { name = "press" };
        public Vector2Control position { get; } = new Vector2Control { name = "position" };
        public IntegerControl touchId { get; } = new IntegerControl { name = "touchId" };
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly partial struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly IReadOnlyList<TValue> m_Items;
        public ReadOnlyArray(IReadOnlyList<TValue> items) { m_Items = items; }
        public int Count => m_Items?.Count ?? 0;
        public TValue this[int index] => m_Items == null ? throw new ArgumentOutOfRangeException(nameof(index)) : m_Items[index];
        public IEnumerator<TValue> GetEnumerator() => (m_Items ?? Array.Empty<TValue>()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public TValue[] ToArray() { var a = new TValue[Count]; for (int i = 0; i < a.Length; i++) a[i] = m_Items[i]; return a; }
    }
}
