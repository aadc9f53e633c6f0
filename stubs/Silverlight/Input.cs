// Stands in for the Silverlight runtime: keys, modifiers and mouse-wheel input.
using System;

namespace System.Windows.Input
{
    public enum Key
    {
        None, Back, Tab, Enter, Shift, Ctrl, Alt, CapsLock, Escape, Space, PageUp, PageDown, End, Home,
        Left, Up, Right, Down, Insert, Delete,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply, Add, Subtract, Decimal, Divide,
        Unknown = 255
    }

    [Flags]
    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8, Apple = 8 }

    public static class Keyboard
    {
        /// <summary>
        /// The modifier keys the host holds down.
        /// </summary>
        public static ModifierKeys Modifiers { get; internal set; }
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key, int platformKeyCode)
        {
            Key = key;
            PlatformKeyCode = platformKeyCode;
        }

        public Key Key { get; private set; }

        public int PlatformKeyCode { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    /// <summary>
    /// Derives straight from RoutedEventArgs here, so it has no GetPosition; the Silverlight class
    /// derives from MouseEventArgs.
    /// </summary>
    public sealed class MouseWheelEventArgs : RoutedEventArgs
    {
        internal MouseWheelEventArgs(int delta)
        {
            Delta = delta;
        }

        public int Delta { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void MouseWheelEventHandler(object sender, MouseWheelEventArgs e);
}

namespace System.Windows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    internal static partial class Plugin
    {
        /// <summary>
        /// A key pressed and released on the control: OnKeyDown, then KeyDown; unhandled, the
        /// control's own editing (Tab moves the focus); the queued events; then OnKeyUp and KeyUp.
        /// </summary>
        internal static void PressKey(Control target, Key key, int platformKeyCode, ModifierKeys modifiers)
        {
            Keyboard.Modifiers = modifiers;
            try
            {
                Guard(() =>
                {
                    KeyEventArgs down = new KeyEventArgs(key, platformKeyCode) { OriginalSource = target };
                    target.KeyDownCore(down);
                    if (!down.Handled)
                        target.DefaultKey(down);
                    if (!down.Handled && key == Key.Tab)
                        MoveFocus(target, (modifiers & ModifierKeys.Shift) != 0);
                });
                Deployment.Current.Dispatcher.Run();
                Guard(() => target.KeyUpCore(new KeyEventArgs(key, platformKeyCode) { OriginalSource = target }));
            }
            finally
            {
                Keyboard.Modifiers = ModifierKeys.None;
            }
        }

        /// <summary>
        /// The controls of the shown tree that can take the focus, in tab order.
        /// </summary>
        internal static List<Control> TabOrder()
        {
            List<Control> controls = new List<Control>();
            if (Root is FrameworkElement)
                Collect((FrameworkElement)Root, controls);
            return controls.Where(c => c.CanFocus).ToList();
        }

        private static void Collect(FrameworkElement element, List<Control> controls)
        {
            if (element is Control)
                controls.Add((Control)element);
            foreach (FrameworkElement child in element.ShownChildren)
                Collect(child, controls);
        }

        /// <summary>
        /// Tab order here is the depth-first order of the shown tree, wrapping round at either end;
        /// Silverlight also follows TabIndex and each container's TabNavigation.
        /// </summary>
        private static void MoveFocus(Control from, bool backwards)
        {
            List<Control> order = TabOrder();
            if (order.Count == 0)
                return;
            int index = order.IndexOf(from);
            index = backwards ? (index <= 0 ? order.Count - 1 : index - 1) : (index + 1) % order.Count;
            order[index].Focus();
        }

        /// <summary>
        /// A click takes the focus first (when the button can have it), as a mouse press does.
        /// </summary>
        internal static void Click(ButtonBase button)
        {
            Guard(() =>
            {
                button.Focus();
                button.PerformClick();
            });
        }

        internal static void Wheel(UIElement element, int delta)
        {
            Guard(() => element.RaiseMouseWheel(new MouseWheelEventArgs(delta) { OriginalSource = element }));
        }
    }
}
