using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace TestMaskEdit
{
    public partial class MainPage : UserControl
    {
        private bool _contentLoaded;

        internal Grid LayoutRoot;

        internal DataGrid dgNavigator;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
            }
            else
            {
                _contentLoaded = true;
                Application.LoadComponent(this, new Uri("/TestMaskEdit;component/MainPage.xaml", UriKind.Relative));
                LayoutRoot = (Grid)FindName("LayoutRoot");
                dgNavigator = (DataGrid)FindName("dgNavigator");
            }
        }
    }
}
