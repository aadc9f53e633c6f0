/*
 * Holds per-element validation switches and styling values as dependency properties, so they can
 * be set from markup, styles or bindings. The validator collection's Loaded handler reads this
 * object from ValidatorService.behaviorProperty on the validated element. It uses OnChanged and
 * Onleave to decide which events to hook, BorderIndicador to decide whether to save the control's
 * border, and MessageTooltip to decide whether to save its tooltip. ValidatorManager.DisabledGroup
 * reads the same two flags again to restore those saved values.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Silverlight.FC {
    /// <summary>
    /// Derives from DependencyObject rather than FrameworkElement, so it carries values but is not
    /// part of the visual tree.
    /// </summary>
    public class Behaviortrigger : DependencyObject {
        #region Associado

        /// <summary>
        /// Defaults to false; when true, the element's first Loaded event calls
        /// ValidatorCommon.addEventChanged on it.
        /// </summary>
        public static readonly DependencyProperty OnChangedProperty =
          DependencyProperty.Register("OnChanged", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false; when true, the first Loaded event calls ValidatorCommon.addEventLeave
        /// on the element.
        /// </summary>
        public static readonly DependencyProperty OnleaveProperty =
           DependencyProperty.Register("Onleave", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true, so the original border is saved unless this is switched off; saving
        /// also requires the element to be a Control.
        /// </summary>
        public static readonly DependencyProperty BorderIndicadorProperty =
           DependencyProperty.Register("BorderIndicador", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(true));

        /// <summary>
        /// Brushes default to null, which leaves "not set" distinguishable from any real brush.
        /// </summary>
        public static readonly DependencyProperty InvalidBorderProperty =
           DependencyProperty.Register("InvalidBorder", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty TooltipBorderProperty =
         DependencyProperty.Register("TooltipBorder", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty TooltipBackgroundProperty =
           DependencyProperty.Register("TooltipBackground", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty TooltipForegroundProperty =
           DependencyProperty.Register("TooltipForeground", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));

        /// <summary>
        /// Typed as a nullable Thickness so that the default null means "not set", since Thickness
        /// itself is a struct with no empty value.
        /// </summary>
        public static readonly DependencyProperty TooltipBorderThicknessProperty =
          DependencyProperty.Register("TooltipBorderThickness", typeof(Thickness?), typeof(Behaviortrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty InvalidBorderThicknessProperty =
            DependencyProperty.Register("InvalidBorderThickness", typeof(Thickness?), typeof(Behaviortrigger), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true, so the element's existing tooltip is saved on load and put back when
        /// its group is disabled.
        /// </summary>
        public static readonly DependencyProperty MessageTooltipProperty =
            DependencyProperty.Register("MessageTooltip", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(true));
        #endregion

        #region public properties
        /// <summary>
        /// Each wrapper only forwards to GetValue/SetValue, so a value set through binding or style
        /// is what these getters return.
        /// </summary>
        public Boolean OnChanged
        {
            get { return (Boolean)GetValue(OnChangedProperty); }
            set { SetValue(OnChangedProperty, value); }
        }
        public Boolean Onleave
        {
            get { return (Boolean)GetValue(OnleaveProperty); }
            set { SetValue(OnleaveProperty, value); }
        }
        public Boolean BorderIndicador
        {
            get { return (Boolean)GetValue(BorderIndicadorProperty); }
            set { SetValue(BorderIndicadorProperty, value); }
        }
        public Brush InvalidBorder
        {
            get { return (Brush)GetValue(InvalidBorderProperty); }
            set { SetValue(InvalidBorderProperty, value); }
        }
        public Brush TooltipBorder
        {
            get { return (Brush)GetValue(TooltipBorderProperty); }
            set { SetValue(TooltipBorderProperty, value); }
        }
        public Brush TooltipBackground
        {
            get { return (Brush)GetValue(TooltipBackgroundProperty); }
            set { SetValue(TooltipBackgroundProperty, value); }
        }
        public Brush TooltipForeground
        {
            get { return (Brush)GetValue(TooltipForegroundProperty); }
            set { SetValue(TooltipForegroundProperty, value); }
        }
        public Thickness? TooltipBorderThickness
        {
            get { return (Thickness?)GetValue(TooltipBorderThicknessProperty); }
            set { SetValue(TooltipBorderThicknessProperty, value); }
        }
        public Thickness? InvalidBorderThickness
        {
            get { return (Thickness?)GetValue(InvalidBorderThicknessProperty); }
            set { SetValue(InvalidBorderThicknessProperty, value); }
        }
        public Boolean MessageTooltip
        {
            get { return (Boolean)GetValue(MessageTooltipProperty); }
            set { SetValue(MessageTooltipProperty, value); }
        }
        #endregion
    }
}
