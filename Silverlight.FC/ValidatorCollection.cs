/*
 * Attaches a list of validators to one element and does one-time setup on that element's first
 * Loaded event. InitCollection must run first: it stores the element and the exceptions gathered
 * while the validators were built, then subscribes to Loaded. On load, any stored exceptions are
 * joined and thrown. Otherwise the control's current border and tooltip are saved, as the
 * element's Behaviortrigger asks, and change or leave events are hooked. The saved values are
 * exposed read-only so that ValidatorManager.DisabledGroup can restore them. Setting ChangedStatus
 * raises OnValidateChanged with the validated element as the sender.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#pragma warning disable 1591

namespace Silverlight.FC {



    #region Event args

    /// <summary>
    /// Carries the new validity state to OnValidateChanged handlers; true means valid.
    /// </summary>
    public class ValidateChangedEventArgs : EventArgs {

        private Boolean _ValidResult;

        public ValidateChangedEventArgs(Boolean Status) {
               _ValidResult = Status;
        }

        public Boolean ValidResult { get { return _ValidResult; } }
    }
    #endregion

    public class ValidatorCollection : ObservableCollection<IBaseValidator> {

        //Event
        #region Handlers

        public delegate void ValidateChangeStatus(Object ElementToValidate, ValidateChangedEventArgs e);

        public event ValidateChangeStatus OnValidateChanged;
        #endregion

        //Public Attributes Validator
        #region Validators
        public String PropertyToValidate
        {
            get;
            set;
        }
        #endregion

        //private attributes
        #region PrivateFields
        private Boolean _Loaded;
        private FrameworkElement _elemValidate;
        private Brush _saveBorder;
        private Thickness? _saveBorderThickness = null;
        private Object _saveTooltip;
        private Boolean _ChangedStatus;
        private Exception[] _ExceptionsValidators;
        #endregion

        /// <summary>
        /// The setter raises the event before storing, so a handler that reads ChangedStatus still
        /// sees the previous value; the event fires on every set, even when the value does not
        /// change.
        /// </summary>
        internal Boolean ChangedStatus {
            
            get { return _ChangedStatus; }
            set {

                if (OnValidateChanged != null)
                    OnValidateChanged(_elemValidate, new ValidateChangedEventArgs(value));
                
                _ChangedStatus = value;
            
            }
        }

        public Brush ElementBorder
        {
            get
            {
                return this._saveBorder;
            }
        }

        /// <summary>
        /// Only usable after the Loaded handler saved a thickness; until then the nullable holds no
        /// value, and .Value throws InvalidOperationException.
        /// </summary>
        public Thickness ElementBorderThickness
        {
            get
            {
                return _saveBorderThickness.Value;
            }
        }

        public Object ElementTooltip
        {
            get
            {
                return this._saveTooltip;
            }
        }

        /// <summary>
        /// Must be called before the element loads, or the handler never runs; ExcepVld must be
        /// non-null, because its Length is read on load.
        /// </summary>
        internal void InitCollection(FrameworkElement element, Exception[] ExcepVld) {
            _elemValidate = element;
            _elemValidate.Loaded += new RoutedEventHandler(_elemValidate_Loaded);
            _ExceptionsValidators = ExcepVld;
        }

        void _elemValidate_Loaded(object sender, RoutedEventArgs e)
        {
            // The _Loaded flag ensures the saving and event hooking happen once for this
            // collection.
            if (!this._Loaded)
            {

                //Controls Exceptions
                if (_ExceptionsValidators.Length > 0)
                {
                    // Joins the messages with ';', for example "A" and "B" become "A;B;", and the
                    // trim below then gives "A;B".
                    String Exceptions = "";
                    foreach (Exception errVldExp in _ExceptionsValidators)
                        Exceptions = Exceptions + errVldExp.Message + ";";

                    Exceptions = Exceptions.TrimEnd(new Char[] { ';' });

                    // Throwing here leaves _Loaded false and skips the unsubscribe at the end of
                    // the method, so a later Loaded event would throw again.
                    throw new Exception(Exceptions);
                }

                FrameworkElement elem = (FrameworkElement)sender;
                Behaviortrigger elemBehaviortrigger = elem.GetValue(ValidatorService.behaviorProperty) as Behaviortrigger;
                
                if (elemBehaviortrigger != null)
                {
                    // BorderBrush and BorderThickness exist only on Control, so any other
                    // FrameworkElement has no border saved.
                    if (elemBehaviortrigger.BorderIndicador == true && elem is Control)
                    {
                        _saveBorder = (elem as Control).BorderBrush;
                        _saveBorderThickness = (elem as Control).BorderThickness;
                    }

                    if (elemBehaviortrigger.MessageTooltip == true)
                    {
                        Object objSave = ToolTipService.GetToolTip(elem);
                        // A null tooltip is not stored, so _saveTooltip stays null and restoring
                        // it later clears the tooltip.
                        if (objSave != null)
                            _saveTooltip = objSave;
                    }

                    if (elemBehaviortrigger.OnChanged == true)
                        ValidatorCommon.addEventChanged(elem);

                    if (elemBehaviortrigger.Onleave == true)
                        ValidatorCommon.addEventLeave(elem);
                }
                this._Loaded = true;
            }
            // A new delegate for the same target and method compares equal, so this removal
            // detaches the handler added in InitCollection.
            _elemValidate.Loaded -= new RoutedEventHandler(_elemValidate_Loaded);
        }


    }
}
