using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Silverlight.InputCtrl;

namespace WorkingGroupDemo
{
    public partial class MainPage : UserControl
    {
        private bool _contentLoaded;

        internal Grid LayoutRoot;

        internal TextBox TxtNameG1;

        internal TextBlock MsgNameG1;

        internal TextBox TxtMailG1;

        internal TextBlock MsgMailG1;

        internal CheckBox ChkG1;

        internal Button BntVldG1;

        internal MaskedEdit MaskAgeG2;

        internal TextBlock MsgAgeG2;

        internal CheckBox ChkG2;

        internal Button BntVldG2;

        internal ComboBox CboTest;

        internal TextBlock MsgCboG3;

        internal Button BntResetItem;

        internal Button BntVldG3;

        internal Button BntVldAll;

        internal Button BntResetAll;

        internal TabControl TabCode;

        internal ScrollViewer ScrllXaml;

        internal TextBox LblXaml;

        internal ScrollViewer ScrllCode;

        internal TextBox LblCode;

        internal Button BntSelectAll;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
            }
            else
            {
                _contentLoaded = true;
                Application.LoadComponent(this, new Uri("/WorkingGroupDemo;component/MainPage.xaml", UriKind.Relative));
                LayoutRoot = (Grid)FindName("LayoutRoot");
                TxtNameG1 = (TextBox)FindName("TxtNameG1");
                MsgNameG1 = (TextBlock)FindName("MsgNameG1");
                TxtMailG1 = (TextBox)FindName("TxtMailG1");
                MsgMailG1 = (TextBlock)FindName("MsgMailG1");
                ChkG1 = (CheckBox)FindName("ChkG1");
                BntVldG1 = (Button)FindName("BntVldG1");
                MaskAgeG2 = (MaskedEdit)FindName("MaskAgeG2");
                MsgAgeG2 = (TextBlock)FindName("MsgAgeG2");
                ChkG2 = (CheckBox)FindName("ChkG2");
                BntVldG2 = (Button)FindName("BntVldG2");
                CboTest = (ComboBox)FindName("CboTest");
                MsgCboG3 = (TextBlock)FindName("MsgCboG3");
                BntResetItem = (Button)FindName("BntResetItem");
                BntVldG3 = (Button)FindName("BntVldG3");
                BntVldAll = (Button)FindName("BntVldAll");
                BntResetAll = (Button)FindName("BntResetAll");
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
