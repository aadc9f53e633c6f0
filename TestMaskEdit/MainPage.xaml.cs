/*
 * Sets up a data grid of sample countries, each with a phone number and an input mask, and handles
 * the grid's begin-edit and end-edit events for cells shown in a MaskedEdit control. The
 * constructor fills the list and binds it to the grid. When an edit ends, the handler finds the
 * control's Text dependency property by reflection, follows its binding path to the bound property
 * on the row object, and then reads the control's unmasked text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;


namespace TestMaskEdit
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            // Must run first, because it creates dgNavigator, which the end of the constructor
            // assigns.
            InitializeComponent();

            List<Country> lstCountry = new List<Country>();

            lstCountry.Add(new Country
            {
                Name = "USA",
                Phone = "1114844190576761111111",
                PhoneMask = "(999) 999-9999 /x 999999999999"
            });

            lstCountry.Add(new Country
            {
                Name = "India",
                Phone = "9900588888",
                PhoneMask = "+/91 999999999999999"
            });
            dgNavigator.ItemsSource = lstCountry;
            
        }

        public void BeginCellEditHandler(object sender, DataGridBeginningEditEventArgs e)
        {
            string sCtrlName = e.Column.GetValue(FrameworkElement.NameProperty).ToString();
            // Compares only the simple type name, so any cell content class named MaskedEdit
            // matches, whatever its namespace.
            if (e.Column.GetCellContent(e.Row).GetType().Name == "MaskedEdit")
            {
                string sText = (e.Column.GetCellContent(e.Row) as Silverlight.InputCtrl.MaskedEdit).TextUnMasked;
            }
        }

        public void EndCellEditHandler(object sender, DataGridCellEditEndedEventArgs e)
        {
            string sValue = string.Empty;
            if (e.Column.GetCellContent(e.Row).GetType().Name == "MaskedEdit")
            {
                Silverlight.InputCtrl.MaskedEdit editCtrl = e.Column.GetCellContent(e.Row)
                                                                    as Silverlight.InputCtrl.MaskedEdit;
                if (editCtrl != null)
                {
                    Type type = editCtrl.DataContext.GetType();
                    // Static plus FlattenHierarchy also returns public static fields inherited
                    // from base classes, so a TextProperty declared on a base control is found.
                    FieldInfo[] staticProperties =
                        editCtrl.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance |
                                                     BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    foreach (FieldInfo info in staticProperties)
                    {
                        if (info.FieldType == typeof(DependencyProperty) && info.Name == "TextProperty")
                        {
                            // The field is static, so no instance is passed.
                            DependencyProperty depProperty = (DependencyProperty)info.GetValue(null);
                            var bindingExpression = editCtrl.GetBindingExpression(depProperty);
                            if (bindingExpression != null)
                            {
                                // The binding path is looked up as a property name on the row
                                // object's type.
                                PropertyInfo prop =
                                    type.GetProperty(bindingExpression.ParentBinding.Path.Path.ToString());
                                sValue
                                    = prop.GetValue(editCtrl.DataContext, null).ToString();

                                sValue
                                    = editCtrl.TextUnMasked;// Gets the UnMasked Value.
                                // Stops at the first TextProperty field that has a binding.
                                break;
                            }
                        }
                    }
                }
            }
        }

        public void UpdateDataContext()
        {
        }
    }
}
