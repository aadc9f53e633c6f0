/*
 * Shows the page's own XAML and code text, read from embedded resources, in two scrollable text
 * boxes. Its buttons and check boxes pass fixed group keys to ValidatorManager to validate all
 * groups or G1, G2 or G3 alone, reset every validator, and disable or enable G1 and G2.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.IO;
using System.Text;
using CommonExtension;
using Silverlight.InputCtrl;

namespace WorkingGroupDemo
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();

            this.LblXaml.Text = ReadResourceFile("MainPage.xaml");
            LblCode.Text = ReadResourceFile("WorkingGroupDemo.Code");

            ScrollViewerExtensions.SetIsMouseWheelScrollingEnabled(ScrllXaml, true);
            ScrollViewerExtensions.SetIsMouseWheelScrollingEnabled(ScrllCode, true);
        }

        private string ReadResourceFile(string FileName)
        {
            // The relative URI takes the form WorkingGroupDemo;component/MainPage.xaml, using this
            // class's namespace as the assembly name. If no resource matches, the method returns
            // null.
            StreamResourceInfo sri = App.GetResourceStream(new Uri(this.GetType().Namespace + ";component/" + FileName, UriKind.Relative));
            string FileContent = null;

            if (sri != null)
            {
                // The content is decoded as UTF-8, and disposing the reader also closes the
                // resource stream.
                using (StreamReader sr = new StreamReader(sri.Stream, Encoding.UTF8))
                {
                    FileContent = sr.ReadToEnd();
                }
            }

            return FileContent;
        }

        private void BntSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Tab index 0 is taken as the XAML tab, and any other index selects all of the code
            // text. Focus is set before the selection so that the highlighted text shows.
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

        private void BntResetItem_Click(object sender, RoutedEventArgs e)
        {
            // An index of -1 leaves the combo box with no selected item.
            CboTest.SelectedIndex = -1;
        }

        private void BntVldAll_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.ValidateAll();
        }

        private void BntResetAll_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.ResetAllValidators();
        }

        private void BntVldG1_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.Validate("G1");
        }

        private void BntVldG2_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.Validate("G2");
        }

        private void BntVldG3_Click(object sender, RoutedEventArgs e)
        {
            ValidatorManager.Validate("G3");
        }

        /// <summary>
        /// Each group check box disables its group when checked and enables it again when
        /// unchecked. G3 has no such box, so G3 stays in whatever state ValidatorManager gives it.
        /// </summary>
        private void ChkG1_Checked(object sender, RoutedEventArgs e)
        {
            ValidatorManager.DisabledGroup("G1");
        }

        private void ChkG2_Checked(object sender, RoutedEventArgs e)
        {
            ValidatorManager.DisabledGroup("G2");
        }

        private void ChkG1_Unchecked(object sender, RoutedEventArgs e)
        {
            ValidatorManager.EnabledGroup("G1");
        }

        private void ChkG2_Unchecked(object sender, RoutedEventArgs e)
        {
            ValidatorManager.EnabledGroup("G2");
        }
    }
}
