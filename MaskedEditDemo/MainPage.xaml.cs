/*
 * Runs a demo page for masked edit boxes. The constructor loads two embedded text files into
 * viewer boxes, turns on wheel scrolling, labels the currency box with the current culture name,
 * and binds the year and age boxes to one shared sample object. Each masked box's LostFocus
 * handler copies its unmasked text into a matching label. The two checkbox handlers change the
 * currency box's cursor mode and reload it. A converter turns bound values into strings and
 * removes underscores on the way back.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Text;
using CommonExtension;
using Silverlight.InputCtrl;

namespace MaskedEditDemo
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();


            // If a resource is not found, ReadResourceFile returns null and the box gets no text.
            LblXaml.Text = ReadResourceFile("MainPage.xaml");
            LblCode.Text = ReadResourceFile("MaskEditDemo.Code");

            ScrollViewerExtensions.SetIsMouseWheelScrollingEnabled(ScrllXaml, true);
            ScrollViewerExtensions.SetIsMouseWheelScrollingEnabled(ScrllCode, true);


            // The culture name comes from the UI thread's current culture, so the label matches
            // how currency is formatted.
            lblcurrLng.Text = "Currency Number " + "(" + System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToString() + ")";

            ClsTwoWaySample clsTwo = new ClsTwoWaySample();
            clsTwo.Year = DateTime.Now.Year;
            clsTwo.Age = 0;

            // Both boxes use the same clsTwo instance as their data context, starting at the
            // current year and zero.
            MaskYear.DataContext = clsTwo;
            MaskAge.DataContext = clsTwo;
        }

        private string ReadResourceFile(string FileName)
        {
            string Template = null;

            // Builds a relative URI of the form "Namespace;component/FileName", such as
            // "MaskedEditDemo;component/MainPage.xaml", which points into this assembly's
            // resources.
            StreamResourceInfo info = Application.GetResourceStream(
                            new Uri(this.GetType().Namespace + ";component/" + FileName, UriKind.Relative));

            if (info != null)
            {
                using (StreamReader stream = new StreamReader(info.Stream, Encoding.UTF8))
                {
                    Template = stream.ReadToEnd();
                }
            }

            return Template;
        }

        private void BntSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Tab index 0 shows the XAML text and any other tab shows the code text. Focus is set
            // before Select.
            if (TabCode.SelectedIndex == 0)
            {
                LblXaml.Focus();
                LblXaml.Select(0, LblXaml.Text.Length);
            }
            else
            {
                LblCode.Focus();
                LblCode.Select(0, LblCode.Text.Length);
            }
        }

        private void MaskNum_LostFocus(object sender, RoutedEventArgs e)
        {
            LblNumUnMask.Text = MaskNum.TextUnMasked;
        }

        private void MaskText_LostFocus(object sender, RoutedEventArgs e)
        {
            LblTextUnMask.Text = MaskText.TextUnMasked;
        }

        private void MaskCus_LostFocus(object sender, RoutedEventArgs e)
        {
            LblCusUnMask.Text = MaskCus.TextUnMasked;
        }

        private void MaskPrd_LostFocus(object sender, RoutedEventArgs e)
        {
            LblPrdUnMask.Text = MaskPrd.TextUnMasked;
        }

        private void MaskUcase_LostFocus(object sender, RoutedEventArgs e)
        {
            LblUcaseUnMask.Text = MaskUcase.TextUnMasked;
        }

        private void MaskCurr_LostFocus(object sender, RoutedEventArgs e)
        {
            LblCurrUnMask.Text = MaskCurr.TextUnMasked;
        }


        private void ChkFixRight_Checked(object sender, RoutedEventArgs e)
        {
            MaskCurr.FixedCursorRightPosition = true;
            // Clears the old unmasked value, since the label only updates again when the box loses
            // focus.
            LblCurrUnMask.Text = "";
            MaskCurr.Reload();
        }

        private void ChkFixRight_Unchecked(object sender, RoutedEventArgs e)
        {
            MaskCurr.FixedCursorRightPosition = false;
            LblCurrUnMask.Text = "";
            MaskCurr.Reload();
        }
    }

    public class MaskEditConvertNumbers : System.Windows.Data.IValueConverter
    {
        // Obtiene un valor.
        public object Convert
         (System.Object value, Type targetType,
          System.Object parameter,
          System.Globalization.CultureInfo culture)
        {
            // Devuelve el objeto como un string.
            return value.ToString();
        }

        // Convierte un valor asignado-
        public object ConvertBack
         (System.Object value, Type targetType,
          System.Object parameter,
          System.Globalization.CultureInfo culture)
        {
            // value must not be null, as in Convert.
            string sValor = value.ToString();

            // Removes every underscore, so "12_3_" becomes "123".
            sValor = sValor.Replace("_", "");

            return sValor;
        }
    }
}
