/*
 * Compares the text of a bound element against a fixed ValueToCompare or the text of another named
 * TextBox, TextBlock or PasswordBox, using a chosen operator and data type. InitValidator records
 * an exception when a comparing operator has nothing to compare against. Validate finds the other
 * control, reads the element's value through ValidatorCommon and checks that both strings parse as
 * the chosen CompareDataType. It then applies the operator and stores the outcome in
 * IsValidResult. Numbers and dates are parsed with CultureCompare, which the CultureInput callback
 * keeps in step with a culture name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Threading;
using System.Globalization;

namespace Silverlight.FC
{
    /// <summary>
    /// Compare the value throug the culture here the name of the culture.
    /// Ex: Compare with the same thread of thread ("es-AR")
    /// </summary>
    public class CompareValidator : ValidatorBase
    {
        /// <summary>
        /// CultureInfoProperty DependencyProperty of the class compareValidator.
        /// </summary>
        private  static readonly DependencyProperty CultureCompareProperty =
            DependencyProperty.Register("CultureCompare", typeof(CultureInfo), typeof(CompareValidator), new PropertyMetadata(new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString())));

        /// <summary>
        /// Gets or Sets the Value of CultureCompareProperty Dependency Property
        /// </summary>
        private CultureInfo CultureCompare
        {
            // CultureCompare is private, so outside code changes it only through CultureInput. Its
            // registered default is built once, when the class's static fields are initialised,
            // from the thread culture at that moment.
            get { return (CultureInfo)GetValue(CultureCompareProperty); }
            set { SetValue(CultureCompareProperty, value); }
        }



        /// <summary>
        /// CultureInputProperty DependencyProperty of the class compareValidator, with culture Business Logic.
        /// </summary>
        public static readonly DependencyProperty CultureInputProperty =
            DependencyProperty.Register("CultureInput", typeof(string), typeof(CompareValidator), new PropertyMetadata("", CultureInputPropertyCallBack));


        /// <summary>
        /// Culture to ValueCompared or Value in the control
        /// </summary>
        public string CultureInput
        {
            get { return (string)GetValue(CultureInputProperty); }
            set { SetValue(CultureInputProperty, value); }
        }

        /// <summary>
        /// Turns the new culture name into CultureCompare. A name that CultureInfo rejects falls
        /// back to the current thread culture, so the property set itself does not throw.
        /// </summary>
        private static void CultureInputPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                d.SetValue(CultureCompareProperty, new CultureInfo((string)e.NewValue));
            }
            catch
            {
                d.SetValue(CultureCompareProperty, Thread.CurrentThread.CurrentCulture);
            }

        }


        /// <summary>
        /// DataTye chooses how both strings are parsed and compared. String, the default, compares
        /// culture text and is never parsed.
        /// </summary>
        public static readonly DependencyProperty DataTyeProperty =
            DependencyProperty.Register("DataTye", typeof(CompareDataType), typeof(CompareValidator), new PropertyMetadata(CompareDataType.String));
         
        public CompareDataType DataTye
        {
            get { return (CompareDataType)GetValue(DataTyeProperty); }
            set { SetValue(DataTyeProperty, value); }
        }

        /// <summary>
        /// The fixed value to compare against. Validate uses it only when ControlToCompare is
        /// empty, because a named control's text replaces it.
        /// </summary>
        public static readonly DependencyProperty ValueToCompareProperty =
           DependencyProperty.Register("ValueToCompare", typeof(string), typeof(CompareValidator), new PropertyMetadata(""));

        public string ValueToCompare
        {
            get { return (string)GetValue(ValueToCompareProperty); }
            set { SetValue(ValueToCompareProperty, value); }
        }

        /// <summary>
        /// Looked up by name with FindName in the validator context on every Validate call. The
        /// element found must be a TextBox, TextBlock or PasswordBox, or Validate throws.
        /// </summary>
        public static readonly DependencyProperty ControlToCompareProperty =
            DependencyProperty.Register("ControlToCompare", typeof(string), typeof(CompareValidator), new PropertyMetadata(""));

        public string ControlToCompare
        {
            get { return (string)GetValue(ControlToCompareProperty); }
            set { SetValue(ControlToCompareProperty, value); }
        }

        /// <summary>
        /// Operator defaults to Equal. DataTypeCheck only tests that the element's value parses as
        /// DataTye and ignores both comparison sources.
        /// </summary>
        public static readonly DependencyProperty OperatorProperty =
            DependencyProperty.Register("Operator", typeof(OperatorCompare), typeof(CompareValidator), new PropertyMetadata(OperatorCompare.Equal));
         
        public OperatorCompare Operator
        {
            get { return (OperatorCompare)GetValue(OperatorProperty); }
            set { SetValue(OperatorProperty, value); }
        }

        /// <summary>
        /// Runs base initialisation first. For any operator other than DataTypeCheck with neither
        /// ControlToCompare nor ValueToCompare set, it records an exception from the resource text,
        /// unless base initialisation already recorded one. Whenever an exception is present, base
        /// initialisation is repeated with a null element in place of the given one.
        /// </summary>
        public override void InitValidator(FrameworkElement element, string PropertyName)
        { 

            base.InitValidator(element, PropertyName);

            if (ExceptionValidator == null && this.Operator != OperatorCompare.DataTypeCheck && string.IsNullOrEmpty(this.ControlToCompare) && string.IsNullOrEmpty(this.ValueToCompare))
                ExceptionValidator = new Exception(Resource.CompareValidator_ValueComapareEmpty);            

            if (ExceptionValidator != null)
                base.InitValidator(null, PropertyName);
        }

        /// <summary>
        /// Kinds of control whose text Validate can read. None marks any other element type and
        /// leads to an exception.
        /// </summary>
        enum ValidCompareControl 
        {
            None,
            TextBlock,
            TextBox,
            PasswordBox
        }

        /// <summary>
        /// Maps the found element to its kind by type tests. A PasswordBox is read later through
        /// Password rather than Text.
        /// </summary>
        private ValidCompareControl GetValidTypeCompare(FrameworkElement compare)
        {
             
            if (compare is TextBox)              
                return ValidCompareControl.TextBox;
            
            if( compare is TextBlock)              
                return ValidCompareControl.TextBlock;
            
            if( compare is PasswordBox)
                return ValidCompareControl.PasswordBox;

            return ValidCompareControl.None;
        }

        public override bool Validate()
        {
            // Starts valid so that the early returns for a missing element, a disabled validator
            // or an empty value all report success.
            this.IsValidResult = true;

            var nameElement = this.ElementValidator;

            if (nameElement == null || !Enabled)
                return this.IsValidResult;

            FrameworkElement contenetValidator = null;
            FrameworkElement ctrlValidator  = null;
            ValidCompareControl ctrlType = ValidCompareControl.None;

            // The other control is resolved before the element's value is read, so a wrong name or
            // type throws even when the element is empty. DataTypeCheck skips this lookup
            // entirely.
            if (this.Operator != OperatorCompare.DataTypeCheck )
            {  
                if (!string.IsNullOrEmpty(this.ControlToCompare))
                {
                    contenetValidator= ValidatorManager.GetConextValidator();
                    ctrlValidator = contenetValidator.FindName(this.ControlToCompare) as FrameworkElement;

                    // An unknown name throws instead of reporting invalid, so the exception
                    // reaches whoever called Validate.
                    if (ctrlValidator == null)                    
                        throw new Exception(string.Format(Resource.CompareValidator_ControlToCompareNotFound, this.ControlToCompare));
                    
                    ctrlType = GetValidTypeCompare(ctrlValidator);

                    if( ctrlType==ValidCompareControl.None)
                        throw new Exception(string.Format(Resource.CompareValidator_ControlToCompareTypeInvalid, ctrlValidator.GetType().UnderlyingSystemType));
                }
            }
            
            // An empty or null value returns true here, before any parsing or comparison takes
            // place.
            var valueProperty = ValidatorCommon.GetValueText(nameElement, PropertyName);

            if (string.IsNullOrEmpty(valueProperty))
                return this.IsValidResult;

            //default is invalid
            this.IsValidResult = false;

            // Null becomes an empty string. An empty compare value fails every numeric and date
            // parse below, so with DataTye Integer and a named TextBox left empty, the result is
            // invalid.
            var valueToCompare = string.IsNullOrEmpty(this.ValueToCompare) ? "" : this.ValueToCompare;


            // A named control overrides ValueToCompare. With ValueToCompare "5" and a TextBox
            // holding "10", the element is compared against "10".
            if (!string.IsNullOrEmpty(this.ControlToCompare))
            {
                switch (ctrlType)
                {
                    case ValidCompareControl.TextBox:
                        valueToCompare = (ctrlValidator as TextBox).Text;
                        break;
                    case ValidCompareControl.TextBlock:
                         valueToCompare = (ctrlValidator as TextBlock).Text;
                        break;
                    case ValidCompareControl.PasswordBox:
                        valueToCompare = (ctrlValidator as PasswordBox).Password;
                        break;
                     
                }
            }

            // Both strings must parse as DataTye before any operator runs, and a failed parse
            // returns the false already set above. String has no case here, so any text gets
            // through. Under DataTypeCheck only the element's value is tried.
            switch (this.DataTye)
            {
                case CompareDataType.Integer:
                    {                       
                        int valInt = 0;

                        if (this.Operator != OperatorCompare.DataTypeCheck && !(int.TryParse(valueToCompare, out valInt)))
                            return this.IsValidResult;

                        if (!(int.TryParse(valueProperty, out valInt)))
                            return this.IsValidResult;
                         
                    }

                    break;

                case CompareDataType.Double:
                    {
                         
                        double valDouble = 0;
                       
                        // Doubles are read with NumberStyles.Number in CultureCompare, so
                        // separators follow that culture. Under a culture with a comma decimal
                        // separator, "1,5" is read as 1.5.
                        if (this.Operator != OperatorCompare.DataTypeCheck && !(double.TryParse(valueToCompare, NumberStyles.Number, CultureCompare, out valDouble)))
                            return this.IsValidResult;

                        if (!(double.TryParse(valueProperty,
                            NumberStyles.Number,
                            CultureCompare,
                            out valDouble)))
                            return this.IsValidResult;
                    }
                    break;

                case CompareDataType.DateTime:
                    {
                        DateTime valueDatetime;

                        // AssumeLocal reads a date without zone information as local time, so both
                        // sides are compared in the same terms.
                        if (this.Operator != OperatorCompare.DataTypeCheck && !(DateTime.TryParse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal , out valueDatetime)))
                            return this.IsValidResult;

                        if (!(DateTime.TryParse(valueProperty,
                            CultureCompare,
                            DateTimeStyles.AssumeLocal , out valueDatetime)))
                            return this.IsValidResult;
                    }

                    break;
            }

            // Reached only when the element's value parsed, or when DataTye is String, so
            // DataTypeCheck succeeds here.
            if (this.Operator == OperatorCompare.DataTypeCheck)
            {
                this.IsValidResult = true;
                return this.IsValidResult;
            }

            switch (this.Operator)
            {
                // Equal and NotEqual compare parsed values as the ordering operators do, so under
                // Double "1.0" and "1" are equal.
                case OperatorCompare.Equal:
                    this.IsValidResult = IsEqualValue(valueProperty, valueToCompare);
                    break;
                case OperatorCompare.NotEqual:
                    this.IsValidResult = !IsEqualValue(valueProperty, valueToCompare);
                    break;
                case OperatorCompare.GreaterThan:
                    switch (this.DataTye)
                    {
                        case CompareDataType.String:
                            // A culture comparison with StringSort, under which non-alphanumeric
                            // symbols such as the hyphen sort before letters and digits.
                            this.IsValidResult = String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort) > 0;
                            break;
                        case CompareDataType.Integer:
                            // The values are parsed again to get the numbers themselves. Here "12"
                            // > "9" is true, while as String text "12" sorts before "9".
                            int val1Int = int.Parse(valueProperty,CultureCompare);
                            int valToCompareInt = int.Parse(valueToCompare, CultureCompare);
                            this.IsValidResult = val1Int > valToCompareInt;
                            break;
                        case CompareDataType.Double:
                            double val1Double = double.Parse(valueProperty, NumberStyles.Number, CultureCompare);
                            double valToCompareDouble = double.Parse(valueToCompare, NumberStyles.Number, CultureCompare);
                            this.IsValidResult = val1Double > valToCompareDouble;
                            break;
                        case CompareDataType.DateTime:
                            DateTime valueDate1 = DateTime.Parse(valueProperty, CultureCompare, DateTimeStyles.AssumeLocal);
                            DateTime valueDateToCompare = DateTime.Parse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal);
                            this.IsValidResult = valueDate1 > valueDateToCompare;
                            break;
                    }

                    break;
                case OperatorCompare.GreaterThanEqual:
                    switch (this.DataTye)
                    {
                        case CompareDataType.String:
                            {
                                // Greater-or-equal is built from two compares: above zero, or else
                                // exactly zero. "b" against "b" fails the first compare and passes
                                // the second.
                                bool isGreaterOrEqual = String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort) > 0;

                                if (!isGreaterOrEqual)
                                    isGreaterOrEqual = 0 == String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort);


                                this.IsValidResult = isGreaterOrEqual;
                            }
                            break;
                        case CompareDataType.Integer:
                            int val1Int = int.Parse(valueProperty, CultureCompare);
                            int valToCompareInt = int.Parse(valueToCompare, CultureCompare);
                            this.IsValidResult = val1Int >= valToCompareInt;
                            break;
                        case CompareDataType.Double:
                            double val1Double = double.Parse(valueProperty, NumberStyles.Number, CultureCompare);
                            double valToCompareDouble = double.Parse(valueToCompare, NumberStyles.Number, CultureCompare);
                            this.IsValidResult = val1Double >= valToCompareDouble;
                            break;
                        case CompareDataType.DateTime:
                            DateTime valueDate1 = DateTime.Parse(valueProperty, CultureCompare, DateTimeStyles.AssumeLocal);
                            DateTime valueDateToCompare = DateTime.Parse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal);
                            this.IsValidResult = valueDate1 >= valueDateToCompare;
                            break;
                    }
                    break;
                case OperatorCompare.LessThan:
                    switch (this.DataTye)
                    {
                        case CompareDataType.String:
                            this.IsValidResult = String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort) < 0;
                            break;
                        case CompareDataType.Integer:
                            int val1Int = int.Parse(valueProperty, CultureCompare);
                            int valToCompareInt = int.Parse(valueToCompare, CultureCompare);
                            this.IsValidResult = val1Int < valToCompareInt;
                            break;
                        case CompareDataType.Double:
                            double val1Double = double.Parse(valueProperty, NumberStyles.Number, CultureCompare);
                            double valToCompareDouble = double.Parse(valueToCompare, NumberStyles.Number, CultureCompare);
                            this.IsValidResult = val1Double < valToCompareDouble;
                            break;
                        case CompareDataType.DateTime:
                            DateTime valueDate1 = DateTime.Parse(valueProperty, CultureCompare, DateTimeStyles.AssumeLocal);
                            DateTime valueDateToCompare = DateTime.Parse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal);
                            this.IsValidResult = valueDate1 < valueDateToCompare;
                            break;
                    }
                    break;
                case OperatorCompare.LessThanEqual:
                    switch (this.DataTye)
                    {
                        case CompareDataType.String:
                            {
                                // Mirrors the greater-or-equal case. "a" against "b" passes the
                                // first compare, and "b" against "b" passes only the second.
                                bool isLessOrEqual = String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort) < 0;

                                if (!isLessOrEqual)
                                    isLessOrEqual = 0 == String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort);

                                this.IsValidResult = isLessOrEqual;
                            }
                            break;
                        case CompareDataType.Integer:
                            int val1Int = int.Parse(valueProperty, CultureCompare);
                            int valToCompareInt = int.Parse(valueToCompare, CultureCompare);
                            this.IsValidResult = val1Int <= valToCompareInt;
                            break;
                        case CompareDataType.Double:
                            double val1Double = double.Parse(valueProperty, NumberStyles.Number, CultureCompare);
                            double valToCompareDouble = double.Parse(valueToCompare, NumberStyles.Number, CultureCompare);
                            this.IsValidResult = val1Double <= valToCompareDouble;
                            break;
                        case CompareDataType.DateTime:
                            DateTime valueDate1 = DateTime.Parse(valueProperty, CultureCompare, DateTimeStyles.AssumeLocal);
                            DateTime valueDateToCompare = DateTime.Parse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal);
                            this.IsValidResult = valueDate1 <= valueDateToCompare;
                            break;
                    }
                    break;
            }
            // An Operator value outside the listed cases matches no branch and leaves
            // IsValidResult false.
            return this.IsValidResult;
        }

        /// <summary>
        /// Equality as DataTye reads both values: parsed numbers and dates, culture text for
        /// String.
        /// </summary>
        private bool IsEqualValue(string valueProperty, string valueToCompare)
        {
            switch (this.DataTye)
            {
                // Integers compare by value, so "007" equals "7" and NotEqual rejects that pair.
                case CompareDataType.Integer:
                    return int.Parse(valueProperty, CultureCompare) == int.Parse(valueToCompare, CultureCompare);
                case CompareDataType.Double:
                    return double.Parse(valueProperty, NumberStyles.Number, CultureCompare) == double.Parse(valueToCompare, NumberStyles.Number, CultureCompare);
                case CompareDataType.DateTime:
                    return DateTime.Parse(valueProperty, CultureCompare, DateTimeStyles.AssumeLocal) == DateTime.Parse(valueToCompare, CultureCompare, DateTimeStyles.AssumeLocal);
                // String, and any other DataTye value, counts as equal when the culture StringSort
                // comparison returns zero.
                default:
                    return 0 == String.Compare(valueProperty, valueToCompare, CultureCompare, CompareOptions.StringSort);
            }
        }
    }

    /// <summary>
    /// Parse and compare mode for CompareValidator.DataTye. String is zero and the default.
    /// </summary>
    public enum CompareDataType
    {
        String,        
        Integer,
        Double,
        DateTime
    }

    /// <summary>
    /// The comparison applies the element's value on the left and the compare value on the right,
    /// so GreaterThan means the element is greater. Equal is the default.
    /// </summary>
    public enum OperatorCompare
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanEqual,
        LessThan,
        LessThanEqual,
        DataTypeCheck
    }
}
