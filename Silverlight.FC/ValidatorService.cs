/*
 * Attached properties that wire validation into elements declared in XAML, plus the static helpers
 * that do the validating. Setting Validators initializes each validator against the element,
 * registers it with ValidatorManager and hands the collection the element and the validators'
 * exceptions; ElementErrorMessage registers a hidden message host, and NewContext passes its value
 * to ValidatorManager.InitContext. ValidatorCommon hooks LostFocus, TextChanged and
 * PasswordChanged to OnValidate. OnValidate runs the element's validators, then either shows
 * failure messages, border and tooltip or restores the saved look. It records the outcome in the
 * collection's ChangedStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Silverlight.FC
{
    /// <summary>
    /// Owner of the attached properties below; all of its members are static.
    /// </summary>
    public class ValidatorService : DependencyObject
    {

        /* Validators Property */
        public static readonly DependencyProperty ValidatorsProperty = DependencyProperty.RegisterAttached("Validators", typeof(ValidatorCollection), typeof(ValidatorService), new PropertyMetadata(null,new PropertyChangedCallback(ValidatorsPropertyCallback)));
        public static ValidatorCollection GetValidators(DependencyObject obj) { return (ValidatorCollection)obj.GetValue(ValidatorsProperty); }
        public static void SetValidators(DependencyObject obj, ValidatorCollection value) { obj.SetValue(ValidatorsProperty, value); }
        /// <summary>
        /// Targets that are not FrameworkElements are ignored. Every validator in the collection is
        /// initialized with the same property name and registered before the collection itself is
        /// initialized.
        /// </summary>
        private static void ValidatorsPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement feBinding = d as FrameworkElement;
            if (feBinding != null)
            {
                ValidatorCollection validators = e.NewValue as ValidatorCollection;
                List<Exception> psExceptions = new List<Exception>();
                
                String propName;

                foreach (IBaseValidator v in validators)
                {
                    // A null PropertyToValidate becomes "", the value GetValueText treats as "no
                    // property", meaning the element's own TextBox or PasswordBox text.
                    propName = validators.PropertyToValidate==null ? "" : validators.PropertyToValidate;
                    v.InitValidator(feBinding, propName);
                    // Only validators that expose an ExceptionValidator contribute to the array
                    // passed on below.
                    if(v.ExceptionValidator!=null)
                        psExceptions.Add(v.ExceptionValidator);
                    ValidatorManager.RegisterValidator(v);
                }
                // Runs after the loop so the collection receives the complete exception array from
                // all its validators.
                validators.InitCollection(feBinding, psExceptions.ToArray());
            }
        }

        /* Behavior Property */
        public static readonly DependencyProperty behaviorProperty = DependencyProperty.RegisterAttached("behavior", typeof(Behaviortrigger), typeof(ValidatorService), new PropertyMetadata(null));

        /// <summary>
        /// Read by OnValidate and CreateTooltip; when it is null, a failed validation changes only
        /// the message hosts, not the border or tooltip.
        /// </summary>
        public static Behaviortrigger Getbehavior(DependencyObject obj)
        {
            return (Behaviortrigger)obj.GetValue(behaviorProperty);
        }

        public static void Setbehavior(DependencyObject obj, Behaviortrigger value)
        {
            obj.SetValue(behaviorProperty, value);
        }

        /* Element Error Message */
        public static readonly DependencyProperty ElementErrorMessageProperty = DependencyProperty.RegisterAttached("ElementErrorMessage", typeof(ValidatorErrorMessage), typeof(ValidatorService), new PropertyMetadata(null,new PropertyChangedCallback(ElementErrorMessagePropertyCallback)));
        public static ValidatorErrorMessage GetElementErrorMessage(DependencyObject obj) { return (ValidatorErrorMessage)obj.GetValue(ElementErrorMessageProperty); }
        public static void SetElementErrorMessage(DependencyObject obj, ValidatorErrorMessage value) { obj.SetValue(ElementErrorMessageProperty, value); }
        /// <summary>
        /// Makes the element a message host that OnValidate can find and make visible.
        /// </summary>
        private static void ElementErrorMessagePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                ValidatorErrorMessage validator = e.NewValue as ValidatorErrorMessage;
                ValidatorManager.RegisterElementMessage(element,validator);
                // Hosts start collapsed and appear only when a validation of their element fails.
                element.Visibility = Visibility.Collapsed;
            }
        }

        /* New Context */
        public static readonly DependencyProperty NewContextProperty = DependencyProperty.RegisterAttached("NewContext", typeof(bool), typeof(ValidatorService), new PropertyMetadata(false, new PropertyChangedCallback(NewContextPropertyCallback)));
        public static bool GetNewContext(DependencyObject obj) { return (bool)obj.GetValue(NewContextProperty); }
        public static void SetNewContext(DependencyObject obj, bool value) { obj.SetValue(NewContextProperty, value); }
        /// <summary>
        /// Only FrameworkElements reach InitContext; the new bool is passed through unchanged.
        /// </summary>
        private static void NewContextPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                ValidatorManager.InitContext(element, (bool)e.NewValue);
            }
        }
    }

    /// <summary>
    /// Shared static helpers for reading element values, hooking events and applying validation
    /// results to the screen.
    /// </summary>
    internal class ValidatorCommon
    {
        /// <summary>
        /// Each default builds a new brush on every call, so no brush instance is shared between
        /// elements.
        /// </summary>
        private static Thickness InvalidDefaultBorderThicknessTooptip() { return new Thickness(2); }
        private static Brush InvalidDefaultForegroundTooptip() { return new SolidColorBrush(Colors.White); }
        private static Brush InvalidDefaultBackgroundTooptip() { return new SolidColorBrush(Colors.Red); }
        private static Brush InvalidDefaultBorderBrushTooptip() { return new SolidColorBrush(Colors.Red); }
        private static Brush InvalidDefaultBorder() { return new SolidColorBrush(Colors.Red); }
        private static Thickness InvalidDefaultBorderThickness() { return new Thickness(1); }

        /// <summary>
        /// Uses "is", so subclasses of TextBox or PasswordBox match as well.
        /// </summary>
        internal static DefaultTypeToValidator GetTypeElement(FrameworkElement element)
        {
            if (element is TextBox) return DefaultTypeToValidator.TextBox;
            if (element is PasswordBox) return DefaultTypeToValidator.PasswordBox;
            return DefaultTypeToValidator.None;
        }

        /// <summary>
        /// With a property name, the value comes from that public property by reflection. It is
        /// null when the property does not exist or holds null.
        /// Without a name, only TextBox and PasswordBox yield text; other elements yield null.
        /// </summary>
        internal static String GetValueText(FrameworkElement element, String PropertyName)
        {
            // Only the exact empty string selects the default text; any other name goes through
            // reflection.
            if(PropertyName!="")
            {
                var type = element.GetType();
                // GetProperty looks for a public property with that exact name; a non-string value
                // is converted with ToString, so an int 5 becomes "5".
                var prop = type.GetProperty(PropertyName);
                String value = null;
                if (prop != null)
                {
                    var obj = prop.GetValue(element, null);
                    if (obj != null)
                        value = obj.ToString();
                }
                return value;
            }
            // Any element that is neither TextBox nor PasswordBox yields null.
            switch (GetTypeElement(element))
            {
                case DefaultTypeToValidator.TextBox:
                    return (element as TextBox).Text;
                case DefaultTypeToValidator.PasswordBox:
                    return (element as PasswordBox).Password;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Non-Control elements get no handler. Calling this twice subscribes twice, so validation
        /// then runs twice per focus loss.
        /// </summary>
        internal static void addEventLeave(FrameworkElement element)
        {
            if (element is Control)
            {
                (element as Control).LostFocus += new RoutedEventHandler(Common_LostFocus);
            }
        }

        /// <summary>
        /// The sender is the element that lost focus, so its own validators run.
        /// </summary>
        static void Common_LostFocus(object sender, RoutedEventArgs e)
        {
            OnValidate(sender);
        }

        /// <summary>
        /// TextBox and PasswordBox revalidate on every change of their text.
        /// </summary>
        internal static void addEventChanged(FrameworkElement element)
        {
            if (element is TextBox)
            {
                (element as TextBox).TextChanged += new TextChangedEventHandler(Common_TextChanged);
            }
            if (element is PasswordBox)
            {
                (element as PasswordBox).PasswordChanged += new RoutedEventHandler(Common_PasswordChanged);
            }
        }

        /// <summary>
        /// Same routing as focus loss: the changed element is validated.
        /// </summary>
        static void Common_PasswordChanged(object sender, RoutedEventArgs e)
        {
            OnValidate(sender);
        }

        static void Common_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnValidate(sender);
        }

        /// <summary>
        /// Runs every enabled validator, collects the messages of those that fail, and then either
        /// shows errors or restores the element's saved border and tooltip. Without a behavior
        /// attached property only the message hosts change.
        /// </summary>
        internal static void OnValidate(object sender)
        {
            // The cast needs a FrameworkElement; the handlers above only subscribe on Controls,
            // which satisfy it.
            FrameworkElement element = (FrameworkElement)sender;

            // An element without a Validators collection is left untouched, and no ChangedStatus
            // is written.
            var validators = element.GetValue(ValidatorService.ValidatorsProperty) as ValidatorCollection;
            List<string> PsErrors = new List<string>();

            if (validators != null)
            {
                Behaviortrigger Behavior = element.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;
                // Message hosts are matched by the element's Name.
                ErroMessageElementInfo[] vmsgs = ValidatorManager. FindElementsErrorMessage(element.Name);

                foreach (var v in validators)
                {
                    // Disabled validators are skipped. Enabled ones all run even after a failure,
                    // so every message is collected in collection order.
                    if( v.Enabled && !v.Validate() )
                    {
                        PsErrors.Add(v.ErrorMessage);
                    }
                }
                if (PsErrors.Count!=0)
                {
                    
                    // Set Errors
                    foreach(var vldmsg in vmsgs)
                    {
                        // A host with an empty ElementError is only made visible; its content is
                        // not rewritten.
                        if(vldmsg.ErrorMessage.ElementError != "")
                        {
                            FrameworkElement element2Show = null;
                            // ElementError names either the validated element itself or an element
                            // resolved with FindName from the host.
                            if (element.Name != vldmsg.ErrorMessage.ElementError)
                            {
                                element2Show = vldmsg.ElementMessage.FindName(vldmsg.ErrorMessage.ElementError) as FrameworkElement;
                            } else {
                                element2Show = element;
                            }
                            // The Text is cleared first so earlier errors do not pile up. Two
                            // errors produce Run, LineBreak, Run, LineBreak.
                            if(element2Show is TextBlock)
                            {
                                TextBlock txtElement = element2Show as TextBlock;
                                txtElement.Text = string.Empty;
                                foreach (string error in PsErrors)
                                {
                                    Run msgRun = new Run();
                                    msgRun.Text = error;
                                    if(vldmsg.ErrorMessage.ErrorForeground!=null)
                                        msgRun.Foreground = vldmsg.ErrorMessage.ErrorForeground;
                                    if(vldmsg.ErrorMessage.ErrorFontFamily!=null)
                                        msgRun.FontFamily = vldmsg.ErrorMessage.ErrorFontFamily;
                                    // A size of 0 or less keeps the inherited font size.
                                    if(vldmsg.ErrorMessage.ErrorFontSize>0)
                                        msgRun.FontSize = vldmsg.ErrorMessage.ErrorFontSize;
                                    if(vldmsg.ErrorMessage.ErrorFontWeight!=null)
                                        msgRun.FontWeight = vldmsg.ErrorMessage.ErrorFontWeight;

                                    txtElement.Inlines.Add(msgRun);
                                    txtElement.Inlines.Add(new LineBreak());
                                }
                            }else if(element2Show is Panel || element2Show is Border)
                            {
                                // A Panel's children and a Border's single child are replaced
                                // by the new stack.
                                if(element2Show is Panel)
                                {
                                    (element2Show as Panel).Children.Clear();
                                    (element2Show as Panel).Children.Add(CreateStackErro(PsErrors, vldmsg));
                                }
                                else
                                    (element2Show as Border).Child = CreateStackErro(PsErrors, vldmsg);
                            }
                        }
                        // The host is shown on failure even when the named target was not found or
                        // is of another type.
                        vldmsg.ElementMessage.Visibility = Visibility.Visible;
                    }

                    // Set Border InValid
                    if (Behavior != null && Behavior.BorderIndicador && element is Control)
                    {
                        // Only a Control has a border to style. The fallback is a red border of
                        // thickness 1.
                        if(Behavior.InvalidBorder != null)
                            (element as Control).BorderBrush = Behavior.InvalidBorder;
                        else
                            (element as Control).BorderBrush = InvalidDefaultBorder();
                        // InvalidBorderThickness is nullable; without a value the thickness falls
                        // back to 1.
                        if (Behavior.InvalidBorderThickness.HasValue)
                            (element as Control).BorderThickness = Behavior.InvalidBorderThickness.Value;
                        else
                            (element as Control).BorderThickness = InvalidDefaultBorderThickness();
                    }

                    // Set Tooltip InValid
                    if (Behavior != null && Behavior.MessageTooltip)
                    {
                        // A new tooltip replaces the previous one on every failing validation.
                        CreateTooltip(element, PsErrors);
                    }

                }else{
                    // Hide Errors
                    foreach (var vldmsg in vmsgs)
                    {
                        // Hosts are only collapsed; their last error text or children stay in
                        // place until the next failure rewrites them.
                        vldmsg.ElementMessage.Visibility = Visibility.Collapsed;
                    }
                    // Remove Border InValid
                    if (Behavior != null && Behavior.BorderIndicador && element is Control)
                    {
                        (element as Control).BorderBrush = validators.ElementBorder;
                        (element as Control).BorderThickness = validators.ElementBorderThickness;
                    }
                    // Remove Tooltip InValid
                    if (Behavior != null && Behavior.MessageTooltip)
                    {
                        // Restores the ElementTooltip held by the collection, replacing the error
                        // tooltip.
                        ToolTipService.SetToolTip(element, validators.ElementTooltip);
                    }
                }
                // True when every enabled validator passed, including when none are enabled or the
                // collection is empty.
                validators.ChangedStatus = PsErrors.Count==0;
            }
        }

        /// <summary>
        /// Builds a vertical stack with one TextBlock per error, each with 5 left and right and 2
        /// top and bottom margin, styled from the host's ErrorMessage settings.
        /// </summary>
        private static StackPanel CreateStackErro(List<string> Errors, ErroMessageElementInfo vldmsg)
        {
            var vsp = new StackPanel() { Orientation = Orientation.Vertical };
            foreach (string error in Errors)
            {
                TextBlock txt = new TextBlock
                {
                    Text = error,
                    Margin = new Thickness(5, 2, 5, 2),
                };
                // The background goes on the stack, not on each TextBlock; with no errors the
                // stack stays empty and keeps no background.
                if (vldmsg.ErrorMessage.ErrorBackground != null)
                    vsp.Background = vldmsg.ErrorMessage.ErrorBackground;
                if (vldmsg.ErrorMessage.ErrorForeground != null)
                    txt.Foreground = vldmsg.ErrorMessage.ErrorForeground;
                if (vldmsg.ErrorMessage.ErrorFontFamily != null)
                    txt.FontFamily = vldmsg.ErrorMessage.ErrorFontFamily;
                // As in the TextBlock path, a non-positive size leaves the default font size.
                if (vldmsg.ErrorMessage.ErrorFontSize > 0)
                    txt.FontSize = vldmsg.ErrorMessage.ErrorFontSize;
                if (vldmsg.ErrorMessage.ErrorFontWeight != null)
                    txt.FontWeight = vldmsg.ErrorMessage.ErrorFontWeight;
                vsp.Children.Add(txt);
            }
            return vsp;
        }

        /// <summary>
        /// Builds the error tooltip, styled from the element's behavior, with red and white
        /// defaults. It starts fully transparent and fades in through tp_Opened.
        /// </summary>
        private static void CreateTooltip(FrameworkElement element, List<string> Errors)
        {
            var vsp = new StackPanel() { Orientation = Orientation.Vertical };
            foreach (string error in Errors)
            {
                vsp.Children.Add( 
                    new TextBlock
                        {
                            Text = error,
                            Margin = new Thickness(5, 2, 5, 2), 
                }
                );
            }

            ToolTip tp = new ToolTip();
            // Starts invisible; the Opened handler animates opacity up to 1.
            tp.Opacity = 0;
            tp.Opened += new RoutedEventHandler(tp_Opened);
            // Read again here; OnValidate calls this only after checking that the behavior is
            // non-null.
            Behaviortrigger Behavior = element.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;
            if (Behavior.TooltipForeground != null)
                tp.SetValue(Control.ForegroundProperty, Behavior.TooltipForeground);
            else
                tp.SetValue(Control.ForegroundProperty, InvalidDefaultForegroundTooptip());
            if (Behavior.TooltipBackground != null)
                tp.SetValue(Control.BackgroundProperty, Behavior.TooltipBackground);
            else
                tp.SetValue(Control.BackgroundProperty, InvalidDefaultBackgroundTooptip());
            if (Behavior.TooltipBorder != null)
                tp.SetValue(Control.BorderBrushProperty, Behavior.TooltipBorder);
            else
                tp.SetValue(Control.BorderBrushProperty, InvalidDefaultBorderBrushTooptip());
            // Without a TooltipBorderThickness the border falls back to a thickness of 2.
            if (Behavior.TooltipBorderThickness!=null)
                tp.SetValue(Control.BorderThicknessProperty, Behavior.TooltipBorderThickness);
            else
                tp.SetValue(Control.BorderThicknessProperty, InvalidDefaultBorderThicknessTooptip());
            // The error stack becomes the tooltip's content.
            tp.SetValue(ContentControl.ContentProperty, vsp);

            ToolTipService.SetToolTip(element, tp);
        }

        /// <summary>
        /// Each opening creates a new storyboard that animates the tooltip's Opacity from 0 to 1
        /// over 800 milliseconds.
        /// </summary>
        static void tp_Opened(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Animation.Storyboard sb = new System.Windows.Media.Animation.Storyboard();
            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation();
            da.From = 0;
            da.To = 1;
            da.Duration = TimeSpan.FromMilliseconds(800);
            sb.Duration = TimeSpan.FromSeconds(800);
            sb.Children.Add(da);
            // The sender is the tooltip that just opened, so the fade applies to that instance
            // only.
            System.Windows.Media.Animation.Storyboard.SetTarget(da, (ToolTip)sender);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(da, new PropertyPath("(Opacity)"));
            sb.Begin();
        }
    }
}
