/*
 * Drives a page of masked fields and validation groups. The constructor loads the markup and looks
 * up the fields by name. The load and unmask handlers fill the fields and read their values back.
 * The remaining handlers write the outcome of validation or group switching to txtStatus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Silverlight.FC;

namespace Silverlight.FC.Example
{
    /// <summary>
    /// MaskEdit fields with LoadText and TextUnMask, and two groups of validated fields with their
    /// buttons.
    /// </summary>
    public partial class MainPage : UserControl
    {
        private MaskEdit mskPhone;
        private MaskEdit mskCode;
        private MaskEdit mskAmount;
        private MaskEdit mskDate;
        private MaskEdit mskTotal;
        private TextBlock txtValues;
        private TextBlock txtStatus;

        public MainPage()
        {
            // The markup must be loaded before FindName, since the named elements exist only once
            // it is.
            Application.LoadComponent(this, new Uri("/Silverlight.FC.Example;component/MainPage.xaml", UriKind.Relative));
            mskPhone = (MaskEdit)FindName("mskPhone");
            mskCode = (MaskEdit)FindName("mskCode");
            mskAmount = (MaskEdit)FindName("mskAmount");
            mskDate = (MaskEdit)FindName("mskDate");
            mskTotal = (MaskEdit)FindName("mskTotal");
            txtValues = (TextBlock)FindName("txtValues");
            txtStatus = (TextBlock)FindName("txtStatus");
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            // Fills four fields through LoadText; mskTotal is left as it is, so the unmask button
            // shows whatever it currently holds.
            mskPhone.LoadText("5551234567");
            mskCode.LoadText("abc123");
            mskAmount.LoadText("-1234,5");
            mskDate.LoadText("24/12/200918:30");
        }

        private void btnUnMask_Click(object sender, RoutedEventArgs e)
        {
            // Joins the five unmasked values with " | " in field order, so an empty field still
            // keeps its slot, as in "a |  | c".
            txtValues.Text = mskPhone.TextUnMask + " | " + mskCode.TextUnMask + " | " + mskAmount.TextUnMask
                + " | " + mskDate.TextUnMask + " | " + mskTotal.TextUnMask;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            txtStatus.Text = "Person saved";
        }

        private void lnkRegister_Click(object sender, RoutedEventArgs e)
        {
            txtStatus.Text = "Account registered";
        }

        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // Shows one summary line from the combined result rather than naming the failing
            // fields.
            txtStatus.Text = ValidatorManager.ValidateAll() ? "All valid" : "Some fields are invalid";
        }

        private void btnPersonOff_Click(object sender, RoutedEventArgs e)
        {
            // This handler and btnPersonOn_Click pass the same group name "person", so they switch
            // the same validators off and on.
            ValidatorManager.DisabledGroup("person", false);
            txtStatus.Text = "Person checks off";
        }

        private void btnPersonOn_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.EnabledGroup("person", false);
            txtStatus.Text = "Person checks on";
        }
    }
}
