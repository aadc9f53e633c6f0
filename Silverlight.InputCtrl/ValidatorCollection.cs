/*
 * Validators attached to one element, set up by InitCollection and finished on the element's first
 * Loaded event. At that point, any configuration exceptions gathered from the validators are
 * combined and thrown. Otherwise the element is given a Behaviortrigger if it has none, and its
 * current border and tooltip are saved so ValidatorCommon can restore them after a passing run.
 * KeyUp or LostFocus validation is then hooked as the trigger asks. InitCollection has to be
 * called before the element loads, or the handler never runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Resources;

namespace Silverlight.InputCtrl
{
     public class ValidatorCollection:ObservableCollection<IBaseValidator>
    {      
        private Boolean _Loaded;
        private FrameworkElement _elemValidate;
        private System.Windows.Media.Brush _saveBorder;
        private System.Windows.Thickness? _saveBorderThickness = null;
        private Object _saveTooltip;
        private Exception[] _ExceptionsValidators;

        public String PropertyToValidate { get; set; }
        public Brush ElementBorder { get { return _saveBorder; } }
        /// <summary>
        /// Holds a value only after the Loaded handler saved it for a Control with BorderIndicator
        /// on. Reading it earlier throws InvalidOperationException from the empty nullable.
        /// </summary>
        public Thickness ElementBorderThickness { get { return _saveBorderThickness.Value; } }
        public Object ElementTooltip { get { return _saveTooltip; } }
       

        internal void InitCollection(FrameworkElement element,Exception[] ExcepVld)
        {
            _elemValidate = element;
            _elemValidate.Loaded+=new RoutedEventHandler(_elemValidate_Loaded);
            _ExceptionsValidators = ExcepVld;
        }

        void _elemValidate_Loaded(object sender, RoutedEventArgs e)
        {

            if (!_Loaded)
            {

                // The messages are joined with semicolons and the trailing one is trimmed; for
                // example, "A" and "B" give "A;B".
                if (_ExceptionsValidators.Length > 0)
                {
                    String cmsg = "";
                    foreach (Exception exp in _ExceptionsValidators)
                    {
                        cmsg += exp.Message + ";";
                    }
                    cmsg = cmsg.TrimEnd(';');
                    throw new Exception(cmsg);
                }
                else
                {
                    FrameworkElement elem = (FrameworkElement)sender;
                    Behaviortrigger _itriger = elem.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;

                    if (_itriger == null)
                    {
                        // The new trigger copies the Behaviortrigger defaults, so ValidatorCommon
                        // finds a trigger on the element from here on.
                        _itriger = new Behaviortrigger();
                        _itriger.OnChanged = false;
                        _itriger.Onleave = true;
                        _itriger.MessageTooltip = true;
                        _itriger.BorderIndicator = true;
                        elem.SetValue(ValidatorService.behaviorProperty, _itriger);
                    }

                    if (_itriger.BorderIndicator && elem is Control)
                    {
                        _saveBorder = ((Control)elem).BorderBrush;
                        _saveBorderThickness = ((Control)elem).BorderThickness;

                    }
                    if (_itriger.MessageTooltip)
                    {
                        Object tip = ToolTipService.GetToolTip(elem);
                        // A null tooltip is not saved, which leaves ElementTooltip null, so a
                        // passing run clears the error tooltip.
                        if (tip != null)
                        {
                            _saveTooltip = tip;
                        }
                    }


                    if (_itriger.OnChanged)
                    {
                        ValidatorCommon.addEventChanged(elem);
                    }
                    if (_itriger.Onleave)
                    {
                        ValidatorCommon.addEventLeave(elem);
                    }
                    _Loaded = true;
                }
            }

            // Detaching after the first run, together with _Loaded, keeps a later reload from
            // hooking the events twice.
            _elemValidate.Loaded -= _elemValidate_Loaded;
        }
    }


}
