/*
 * Holds per-element settings that decide when an element's validators run and how a failure is
 * shown. ValidatorCollection reads the instance attached to an element when that element first
 * loads. OnChanged hooks KeyUp, Onleave hooks LostFocus, BorderIndicator saves the original border
 * so it can be put back, and MessageTooltip saves the original tooltip. ValidatorCommon reads the
 * brush and thickness values each time it marks an element invalid or builds its error tooltip.
 * There, a null brush or a zero Thickness counts as unset and is replaced by a built-in default.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Silverlight.InputCtrl
{

  
    public class Behaviortrigger:DependencyObject
    {

        /// <summary>
        /// Off by default, so validation does not run on key release unless this is set.
        /// </summary>
        public static readonly DependencyProperty OnChangedProperty = DependencyProperty.Register("OnChanged", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(false));
        public Boolean OnChanged{get{return (Boolean)GetValue(OnChangedProperty);}set{SetValue(OnChangedProperty,value);}}

        
        /// <summary>
        /// On by default, so validation runs when a Control loses focus.
        /// </summary>
        public static readonly DependencyProperty OnleaveProperty = DependencyProperty.Register("Onleave", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(true));
        public Boolean Onleave { get { return (Boolean)GetValue(OnleaveProperty); } set { SetValue(OnleaveProperty, value); } }


        public static readonly DependencyProperty BorderIndicatorProperty = DependencyProperty.Register("BorderIndicator", typeof(bool), typeof(Behaviortrigger), new PropertyMetadata(true));
        public bool BorderIndicator { get { return (bool)GetValue(BorderIndicatorProperty); } set { SetValue(BorderIndicatorProperty, value); } }


        /// <summary>
        /// When null, an invalid Control gets a solid red border.
        /// </summary>
        public static readonly DependencyProperty InvalidBorderProperty = DependencyProperty.Register("InvalidBorder", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));
        public Brush InvalidBorder { get { return (Brush)GetValue(InvalidBorderProperty); } set { SetValue(InvalidBorderProperty, value); } }


        public static readonly DependencyProperty TooltipBorderProperty = DependencyProperty.Register("TooltipBorder", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));
        public Brush TooltipBorder { get { return (Brush)GetValue(TooltipBorderProperty); } set { SetValue(TooltipBorderProperty, value); } }


        public static readonly DependencyProperty TooltipBackgroundProperty = DependencyProperty.Register("TooltipBackground", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));
        public Brush TooltipBackground { get { return (Brush)GetValue(TooltipBackgroundProperty); } set { SetValue(TooltipBackgroundProperty, value); } }


        /// <summary>
        /// When null, the tooltip text is white. The message TextBlocks inherit their foreground
        /// from the ToolTip.
        /// </summary>
        public static readonly DependencyProperty TooltipForegroundProperty = DependencyProperty.Register("TooltipForeground", typeof(Brush), typeof(Behaviortrigger), new PropertyMetadata(null));
        public Brush TooltipForeground { get { return (Brush)GetValue(TooltipForegroundProperty); } set { SetValue(TooltipForegroundProperty, value); } }


        /// <summary>
        /// The default is a zero Thickness, which ValidatorCommon treats as unset and replaces with
        /// a uniform width of 2, so a value of 0 ends up drawn as 2.
        /// </summary>
        public static readonly DependencyProperty TooltipBorderThicknessProperty = DependencyProperty.Register("TooltipBorderThickness", typeof(Thickness), typeof(Behaviortrigger), new PropertyMetadata(new Thickness()));
        public Thickness TooltipBorderThickness { get { return (Thickness)GetValue(TooltipBorderThicknessProperty); } set { SetValue(TooltipBorderThicknessProperty, value); } }


        /// <summary>
        /// Follows the same rule as the tooltip thickness: a zero value becomes a border width of 1
        /// on an invalid Control.
        /// </summary>
        public static readonly DependencyProperty InvalidBorderThicknessProperty = DependencyProperty.Register("InvalidBorderThickness", typeof(Thickness), typeof(Behaviortrigger), new PropertyMetadata(new Thickness()));
        public Thickness InvalidBorderThickness { get { return (Thickness)GetValue(InvalidBorderThicknessProperty); } set { SetValue(InvalidBorderThicknessProperty, value); } }
        
        
        /// <summary>
        /// When on, a failing run replaces the element's tooltip with the error list, and a passing
        /// run restores the tooltip saved at load.
        /// </summary>
        public static readonly DependencyProperty MessageTooltipProperty = DependencyProperty.Register("MessageTooltip", typeof(Boolean), typeof(Behaviortrigger), new PropertyMetadata(true));
        public bool MessageTooltip { get { return (bool)GetValue(MessageTooltipProperty); } set { SetValue(MessageTooltipProperty, value); } }

    }
    
}
