// Stands in for the Silverlight runtime: brushes, colours, fonts and animations as plain values
// (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static bool operator ==(Color c1, Color c2)
        {
            return c1.A == c2.A && c1.R == c2.R && c1.G == c2.G && c1.B == c2.B;
        }

        public static bool operator !=(Color c1, Color c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// A colour name when the colour has one, else #AARRGGBB.
        /// </summary>
        public override string ToString()
        {
            // Silverlight's Color.ToString gives #AARRGGBB; here the name of the first
            // System.Drawing.Color property with the same four bytes wins, so 255, 0, 0, 255 gives
            // Blue.
            foreach (PropertyInfo p in typeof(System.Drawing.Color).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (p.PropertyType != typeof(System.Drawing.Color))
                    continue;
                System.Drawing.Color known = (System.Drawing.Color)p.GetValue(null);
                if (known.A == A && known.R == R && known.G == G && known.B == B)
                    return p.Name;
            }
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }

        /// <summary>
        /// A colour name, or #RGB, #ARGB, #RRGGBB or #AARRGGBB.
        /// </summary>
        internal static Color Parse(string text)
        {
            text = text.Trim();
            if (text.StartsWith("#"))
            {
                string hex = text.Substring(1);
                if (hex.Length <= 4)
                {
                    string wide = "";
                    foreach (char c in hex)
                        wide += new string(c, 2);
                    hex = wide;
                }
                if (hex.Length == 6)
                    hex = "FF" + hex;
                uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            System.Drawing.Color named = System.Drawing.Color.FromName(text);
            if (!named.IsKnownColor)
                throw new FormatException("Unknown colour " + text + ".");
            return FromArgb(named.A, named.R, named.G, named.B);
        }
    }

    public static class Colors
    {
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }

        public override string ToString()
        {
            return Source;
        }
    }
}

namespace System.Windows.Media.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
            : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }

    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        internal DependencyObject Target { get; set; }

        internal PropertyPath TargetProperty { get; set; }

        internal virtual void Finish() { }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        /// <summary>
        /// No time passes here: the animated property takes its end value at once.
        /// </summary>
        internal override void Finish()
        {
            if (Target == null || TargetProperty == null || !To.HasValue)
                return;
            // Only a path naming a public property of the target's own type is found: "(Opacity)"
            // trims to Opacity and is set, while "(UIElement.Opacity)", which Silverlight
            // resolves, sets nothing.
            PropertyInfo property = Target.GetType().GetProperty(TargetProperty.Path.Trim('(', ')'));
            if (property != null)
                property.SetValue(Target, To.Value);
        }
    }

    public sealed class Storyboard : Timeline
    {
        public Storyboard()
        {
            Children = new List<Timeline>();
        }

        public List<Timeline> Children { get; private set; }

        public static void SetTarget(Timeline element, DependencyObject value)
        {
            element.Target = value;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }

        public void Begin()
        {
            foreach (Timeline child in Children)
                child.Finish();
        }

        /// <summary>
        /// Does nothing, so values set by Begin stay; Silverlight's Stop puts the animated
        /// properties back to their values from before the animation.
        /// </summary>
        public void Stop() { }
    }
}
