/*
 * Runs an element's validators and shows the outcome on screen. The key-up and lost-focus handlers
 * hooked by ValidatorCollection call OnValidate, which reads the element's ValidatorCollection and
 * Behaviortrigger and runs each enabled validator. On any failure it fills and shows the message
 * elements that ValidatorManager finds for the element's name, recolours the element's border and
 * replaces its tooltip. On success it hides those elements and puts back the border and tooltip
 * saved at load. OnReset performs only that restoring half. Unset trigger brushes and thicknesses
 * fall back to the private default factories.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media.Animation;


namespace Silverlight.InputCtrl
{
    internal class ValidatorCommon
    {
        /// <summary>
        /// Each default factory returns a new object per call, so no brush or thickness instance is
        /// shared between elements.
        /// </summary>
        private static Thickness InvalidDefaultBorderThicknessTooptip()
        {
            return new Thickness(2);
        }
        private static Brush InvalidDefaultForegroundTooptip()
        {
            return new SolidColorBrush(Colors.White);
        }
        private static Brush InvalidDefaultBackgroundTooptip()
        {
            return new SolidColorBrush(Colors.Red);
        }
        private static Brush InvalidDefaultBorderBrushTooptip()
        {
            return new SolidColorBrush(Colors.Red);
        }
        private static Brush InvalidDefaultBorder()
        {
            return new SolidColorBrush(Colors.Red);
        }
        private static Thickness InvalidDefaultBorderThickness()
        {
            return new Thickness(1);
        }

      
       
        /// <summary>
        /// Only TextBox and PasswordBox are recognised, and subclasses of either also match because
        /// the test uses "is". Every other element gives None, which InitValidator records as an
        /// error when no property name is given.
        /// </summary>
        internal static DefaultTypeToValidator GetTypeElement(FrameworkElement element)
        {
            if (element is TextBox)
            {
                return DefaultTypeToValidator.TextBox;
            }

            if (element is PasswordBox)
            {
                return DefaultTypeToValidator.PasswordBox;
            }

            return DefaultTypeToValidator.None;
        }
        /// <summary>
        /// With a property name, the value is read by reflection from the public property of the
        /// element's runtime type and converted to a string; for example, a property holding 2
        /// gives "2". An unknown property or a null value gives null. With an empty name, a TextBox
        /// gives Text, a PasswordBox gives Password, and anything else gives null.
        /// </summary>
        internal static String GetValueText(FrameworkElement element, String PropertyName)
        {

            if (PropertyName != "")
            {

                System.Reflection.PropertyInfo ppr = element.GetType().GetProperty(PropertyName);
                string svalue = null;
                if (ppr != null)
                {

                    object value = ppr.GetValue(element, null);
                    if (value != null)
                    {
                        svalue = value.ToString();
                    }
                }
                return svalue;


            }
            else
            {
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
        }

        /// <summary>
        /// Only Controls can be hooked for lost focus. Other elements with Onleave on get no event.
        /// </summary>
        internal static void addEventLeave(FrameworkElement element)
        {
            if (element is Control)
            {
                ((Control)element).LostFocus += new RoutedEventHandler(Common_LostFocus);
            }
        }
        static void Common_LostFocus(object sender, RoutedEventArgs e)
        {
            OnValidate(sender);
        }
        /// <summary>
        /// Validation then runs on every key release, including keys that do not change the text.
        /// </summary>
        internal static void addEventChanged(FrameworkElement element)
        {
            element.KeyUp += new System.Windows.Input.KeyEventHandler(Common_KeyUp);
        }
        static void Common_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnValidate(sender);
        }

        /// <summary>
        /// Método para limpar todos os validadores
        /// </summary>
        /// <param name="sender"></param>
        internal static void OnReset(object sender)
        {
            // Throws InvalidCastException unless sender is a FrameworkElement.
            FrameworkElement elem = (FrameworkElement)sender;
            ValidatorCollection collvalds = elem.GetValue(ValidatorService.ValidatorsProperty) as ValidatorCollection;
            List<String> lstError = new List<string>();

            // Elements with no ValidatorCollection attached are left untouched.
            if (collvalds != null)
            {
                // The trigger is used without a null check, so this relies on the one attached by
                // the Loaded handler in ValidatorCollection.
                Behaviortrigger _itriger = elem.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;


                // Message elements are found by the element's Name through ValidatorManager.
                ErroMessageElementInfo[] lstErroElements = ValidatorManager.FindElementsErrorMessage(elem.Name);

                //Esconder todos os elementos de aviso dos erros
                foreach (ErroMessageElementInfo element in lstErroElements)
                {
                    element.ElementMessage.Visibility = Visibility.Collapsed;
                }

                if (_itriger.BorderIndicator && elem is Control)
                {
                    ((Control)elem).BorderBrush = collvalds.ElementBorder;
                    ((Control)elem).BorderThickness = collvalds.ElementBorderThickness;
                }
                if (_itriger.MessageTooltip)
                {
                    ToolTipService.SetToolTip(elem, collvalds.ElementTooltip);
                }

            }
        }
        /// <summary>
        /// Método que roda o evento dos validadores
        /// </summary>
        /// <param name="sender"></param>
        internal static void OnValidate(object sender)
        {
            FrameworkElement elem = (FrameworkElement)sender;
            


            ValidatorCollection collvalds = elem.GetValue(ValidatorService.ValidatorsProperty) as ValidatorCollection;
            List<String> lstError = new List<string>();

            // Elements without a ValidatorCollection are skipped entirely, including the layout
            // update at the end.
            if (collvalds != null)
            {
                Behaviortrigger _itriger = elem.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;


                ErroMessageElementInfo[] lstErroElements = ValidatorManager.FindElementsErrorMessage(elem.Name);


                // Every enabled validator runs even after one has failed, so all messages are
                // collected in collection order. For example, three validators with the second
                // disabled and the other two failing give two messages.
                foreach (IBaseValidator vld in collvalds)
                {

                    if (vld.Enabled)
                    {
                        if (!vld.Validate())
                        {
                            lstError.Add(vld.ErrorMessage);
                        }
                    }
                }


                if (lstError.Count != 0)
                {


                    foreach (ErroMessageElementInfo vldmsg in lstErroElements)
                    {

                        // Entries with an empty ElementError get no text, but their message
                        // element is still made visible below.
                        if (vldmsg.ErrorMessage.ElementError != "")
                        {
                            FrameworkElement elemtMessage = null;

                            // ElementError may name the validated element itself. Otherwise it is
                            // looked up by FindName from the message element, and a name that is
                            // not found gives null, which matches neither branch below, so nothing
                            // is filled.
                            if (elem.Name!=vldmsg.ErrorMessage.ElementError)
                            {
                                elemtMessage = vldmsg.ElementMessage.FindName(vldmsg.ErrorMessage.ElementError) as FrameworkElement;
                            }
                            else
                            {
                                elemtMessage=elem;
                            }

                            // The existing text is cleared, then each message becomes one Run
                            // followed by a LineBreak, so a break also follows the last message.
                            // Style values are applied only when set: non-null, or a font size
                            // above 0.
                            if (elemtMessage is TextBlock) // Caso elemeento encontrado seja um textblock
                            {
                                TextBlock txtElem = elemtMessage as TextBlock;
                                txtElem.Text = string.Empty;

                                // Concatenacao para textblock
                                foreach (string strerrors in lstError)
                                {
                                    Run decoradetxt = new Run();
                                    decoradetxt.Text = strerrors;

                                    if (vldmsg.ErrorMessage.ErrorForeground != null)
                                    {
                                        decoradetxt.Foreground = vldmsg.ErrorMessage.ErrorForeground;
                                    }
                                    if (vldmsg.ErrorMessage.ErrorFontFamily != null)
                                    {
                                        decoradetxt.FontFamily = vldmsg.ErrorMessage.ErrorFontFamily;
                                    }
                                    if (vldmsg.ErrorMessage.ErrorFontSize > 0)
                                    {
                                        decoradetxt.FontSize = vldmsg.ErrorMessage.ErrorFontSize;
                                    }
                                    if (vldmsg.ErrorMessage.ErrorFontWeight != null)
                                    {
                                        decoradetxt.FontWeight = vldmsg.ErrorMessage.ErrorFontWeight;
                                    }
                                    txtElem.Inlines.Add(decoradetxt);
                                    txtElem.Inlines.Add(new LineBreak());

                                }

                            }
                            else if (elemtMessage is Panel) // Caso elemeento encontrado seja um Componente Panel
                            {
                                (elemtMessage as Panel).Children.Clear();
                                (elemtMessage as Panel).Children.Add(CreateStackErro(lstError, vldmsg));
                            }
                        }
                        // Every entry's message element is shown once any validator has failed.
                        vldmsg.ElementMessage.Visibility = Visibility.Visible;


                    }

                    // An unset InvalidBorder falls back to red, and a zero InvalidBorderThickness
                    // falls back to a width of 1.
                    if (_itriger.BorderIndicator && elem is Control)
                    {
                        if (_itriger.InvalidBorder != null)
                        {
                            ((Control)elem).BorderBrush = _itriger.InvalidBorder;
                        }
                        else
                        {
                            ((Control)elem).BorderBrush = InvalidDefaultBorder();
                        }
                        if (_itriger.InvalidBorderThickness != default(Thickness))
                        {
                            ((Control)elem).BorderThickness = _itriger.InvalidBorderThickness;
                        }
                        else
                        {
                            ((Control)elem).BorderThickness = InvalidDefaultBorderThickness();
                        }

                    }
                    // The tooltip is rebuilt from the current messages on every failing run.
                    if (_itriger.MessageTooltip)
                    {
                        CreateTooltip(elem, lstError);
                    }

                }
                else
                {

                    //Esconder todos os elementos de aviso dos erros
                    foreach (ErroMessageElementInfo element in lstErroElements)
                    {
                        element.ElementMessage.Visibility = Visibility.Collapsed;
                    }

                    // Puts back the border and tooltip saved by ValidatorCollection on load; a
                    // tooltip that was null then is cleared.
                    if (_itriger.BorderIndicator && elem is Control)
                    {
                        ((Control)elem).BorderBrush = collvalds.ElementBorder;
                        ((Control)elem).BorderThickness = collvalds.ElementBorderThickness;
                    }
                    if (_itriger.MessageTooltip)
                    {
                        ToolTipService.SetToolTip(elem, collvalds.ElementTooltip);
                    }

                }
                // Forces a synchronous layout pass so the new border and message contents are
                // measured right away.
                elem.UpdateLayout();
            }
        }

        /// <summary>
        /// Método para criar um componente Panel tipo stackpanel que irá exibir os textos dos validadores com erro.
        /// </summary>
        /// <param name="Errors"></param>
        /// <param name="vldmsg"></param>
        /// <returns></returns>
        static StackPanel CreateStackErro(List<string> Errors, ErroMessageElementInfo vldmsg)
        {
            // Builds one wrapping TextBlock per message, stacked vertically with a margin of 5 by
            // 2. ErrorBackground, when set, colours the whole stack, while the other style values
            // apply to each TextBlock only when set.
            StackPanel stack = new StackPanel();
            stack.Orientation = System.Windows.Controls.Orientation.Vertical;
            foreach (string err in Errors)
            {
                TextBlock textErro = new TextBlock();
                textErro.TextWrapping = System.Windows.TextWrapping.Wrap;
                textErro.Text = err;
                textErro.Margin = new Thickness(5, 2, 5, 2);
               
                if (vldmsg.ErrorMessage.ErrorBackground != null)
                {
                    stack.Background = vldmsg.ErrorMessage.ErrorBackground;
                }
                if (vldmsg.ErrorMessage.ErrorForeground != null)
                {
                    textErro.Foreground = vldmsg.ErrorMessage.ErrorForeground;
                }
                if (vldmsg.ErrorMessage.ErrorFontFamily != null)
                {
                    textErro.FontFamily = vldmsg.ErrorMessage.ErrorFontFamily;
                }
                if (vldmsg.ErrorMessage.ErrorFontSize > 0)
                {
                    textErro.FontSize = vldmsg.ErrorMessage.ErrorFontSize;
                }
                if (vldmsg.ErrorMessage.ErrorFontWeight != null)
                {
                    textErro.FontWeight = vldmsg.ErrorMessage.ErrorFontWeight;
                }
                stack.Children.Add(textErro);
            }

            return stack;
        }

        /// <summary>
        /// Método para criar o ToolTip do Elemento onde irá cair os erros
        /// </summary>
        /// <param name="element"></param>
        /// <param name="Errors"></param>
        static void CreateTooltip(FrameworkElement element, List<string> Errors)
        {
            // A new ToolTip is built on every failed run. The message TextBlocks take their
            // foreground from it, so TooltipForeground colours them.
            StackPanel stack = new StackPanel();
            stack.Orientation = System.Windows.Controls.Orientation.Vertical;
            foreach (string err in Errors)
            {
                stack.Children.Add(new TextBlock() { Text = err, Margin = new Thickness(5, 2, 5, 2) });
            }

            ToolTip tp = new ToolTip();
            // The ToolTip starts fully transparent, and tp_Opened fades it in each time it opens.
            tp.Opacity = 0;
            tp.Opened += new RoutedEventHandler(tp_Opened);

            // As in OnReset, the trigger from ValidatorCollection is used without a null check.
            Behaviortrigger _itriger = element.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;

            // Each unset trigger value falls back to a default: white foreground, red background,
            // red border and, for a zero thickness, a border of 2.
            if (_itriger.TooltipForeground != null)
            {
                tp.SetValue(ToolTip.ForegroundProperty, _itriger.TooltipForeground);
            }
            else
            {
                tp.SetValue(ToolTip.ForegroundProperty, InvalidDefaultForegroundTooptip());
            }

            if (_itriger.TooltipBackground != null)
            {
                tp.SetValue(ToolTip.BackgroundProperty, _itriger.TooltipBackground);
            }
            else
            {
                tp.SetValue(ToolTip.BackgroundProperty, InvalidDefaultBackgroundTooptip());
            }

            if (_itriger.TooltipBorder != null)
            {
                tp.SetValue(ToolTip.BorderBrushProperty, _itriger.TooltipBorder);
            }
            else
            {
                tp.SetValue(ToolTip.BorderBrushProperty, InvalidDefaultBorderBrushTooptip());
            }




            if (_itriger.TooltipBorderThickness != default(Thickness))
            {
                tp.SetValue(ToolTip.BorderThicknessProperty, _itriger.TooltipBorderThickness);
            }
            else
            {
                tp.SetValue(ToolTip.BorderThicknessProperty, InvalidDefaultBorderThicknessTooptip());
            }

            
            tp.SetValue(ToolTip.ContentProperty, stack);

            // Replaces whatever tooltip the element had; a passing run restores the one
            // ValidatorCollection saved.
            ToolTipService.SetToolTip(element, tp);
        }

        static void tp_Opened(object sender, RoutedEventArgs e)
        {
            //Aplicar uma bela animaçãoo sobre ele.
            Storyboard fadeInStoryboard = new Storyboard();

            // A new storyboard is created on every opening, animating the ToolTip's Opacity from 0
            // to 1 over 800 ms.
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = 0;
            doubleAnimation.To = 1;
            doubleAnimation.Duration = TimeSpan.FromMilliseconds(800);
            fadeInStoryboard.Duration = TimeSpan.FromSeconds(800);
            fadeInStoryboard.Children.Add(doubleAnimation);
            Storyboard.SetTarget(doubleAnimation, (ToolTip)sender);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Opacity)"));

            fadeInStoryboard.Begin();
        }


    }
}
