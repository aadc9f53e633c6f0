/*
 * Drives a demo page of validators. The constructor loads the XAML-declared controls, fills two
 * read-only text boxes from embedded resources, and turns on mouse-wheel scrolling for their
 * scroll viewers. The buttons clear the combo box selection, call ValidatorManager to validate or
 * reset all validators, or select all the text in whichever code tab is showing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using CommonExtension;
using Silverlight.InputCtrl;

namespace RangeValidatorDemo
{
	public class MainPage : UserControl
	{
		private bool _contentLoaded;

		internal Grid LayoutRoot;

		internal Button BntResetItem;

		internal Button BntVldAll;

		internal Button BntResetAll;

		internal MaskedEdit MaskNum;

		internal ComboBox CboTest;

		internal TabControl TabCode;

		internal ScrollViewer ScrllXaml;

		internal TextBox LblXaml;

		internal ScrollViewer ScrllCode;

		internal TextBox LblCode;

		internal Button BntSelectAll;

		public MainPage()
		{
			InitializeComponent();

			LblXaml.Text = ReadResourceFile("MainPage.xaml");
			// The resource name comes from the namespace, so here it is RangeValidatorDemo.Code.
			LblCode.Text = ReadResourceFile(GetType().Namespace + ".Code");
			ScrllXaml.SetIsMouseWheelScrollingEnabled(true);
			ScrllCode.SetIsMouseWheelScrollingEnabled(true);
		}

		private string ReadResourceFile(string FileName)
		{
			string fileContent = null;
			// The URI has the form RangeValidatorDemo;component/MainPage.xaml; when no resource
			// matches, info is null and the method returns null.
			StreamResourceInfo info = Application.GetResourceStream(new Uri(GetType().Namespace + ";component/" + FileName, UriKind.Relative));
			if (info != null)
			{
				using (StreamReader reader = new StreamReader(info.Stream, Encoding.UTF8))
				{
					fileContent = reader.ReadToEnd();
				}
			}
			return fileContent;
		}

		private void BntSelectAll_Click(object sender, RoutedEventArgs e)
		{
			// Tab 0 holds the XAML text; any other selected index selects the code text.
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

		/// <summary>
		/// The fields are bound by FindName only after LoadComponent has built the tree, and only
		/// on the first call.
		/// </summary>
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
			}
			else
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/RangeValidatorDemo;component/MainPage.xaml", UriKind.Relative));
				LayoutRoot = (Grid)FindName("LayoutRoot");
				BntResetItem = (Button)FindName("BntResetItem");
				BntVldAll = (Button)FindName("BntVldAll");
				BntResetAll = (Button)FindName("BntResetAll");
				MaskNum = (MaskedEdit)FindName("MaskNum");
				CboTest = (ComboBox)FindName("CboTest");
				TabCode = (TabControl)FindName("TabCode");
				ScrllXaml = (ScrollViewer)FindName("ScrllXaml");
				LblXaml = (TextBox)FindName("LblXaml");
				ScrllCode = (ScrollViewer)FindName("ScrllCode");
				LblCode = (TextBox)FindName("LblCode");
				BntSelectAll = (Button)FindName("BntSelectAll");
			}
		}
	}
}
