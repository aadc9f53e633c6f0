using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Silverlight.InputCtrl;

namespace MaskedEditDemo
{
    public partial class MainPage : UserControl
    {
        private bool _contentLoaded;

        internal Grid LayoutRoot;

        internal MaskedEdit MaskNum;

        internal TextBlock LblNumUnMask;

        internal MaskedEdit MaskText;

        internal TextBlock LblTextUnMask;

        internal MaskedEdit MaskCus;

        internal TextBlock LblCusUnMask;

        internal MaskedEdit MaskPrd;

        internal TextBlock LblPrdUnMask;

        internal MaskedEdit MaskUcase;

        internal TextBlock LblUcaseUnMask;

        internal TextBlock lblcurrLng;

        internal MaskedEdit MaskCurr;

        internal TextBlock LblCurrUnMask;

        internal CheckBox ChkFixRight;

        internal MaskedEdit MaskYear;

        internal MaskedEdit MaskAge;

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
                Application.LoadComponent(this, new Uri("/MaskedEditDemo;component/MainPage.xaml", UriKind.Relative));
                LayoutRoot = (Grid)FindName("LayoutRoot");
                MaskNum = (MaskedEdit)FindName("MaskNum");
                LblNumUnMask = (TextBlock)FindName("LblNumUnMask");
                MaskText = (MaskedEdit)FindName("MaskText");
                LblTextUnMask = (TextBlock)FindName("LblTextUnMask");
                MaskCus = (MaskedEdit)FindName("MaskCus");
                LblCusUnMask = (TextBlock)FindName("LblCusUnMask");
                MaskPrd = (MaskedEdit)FindName("MaskPrd");
                LblPrdUnMask = (TextBlock)FindName("LblPrdUnMask");
                MaskUcase = (MaskedEdit)FindName("MaskUcase");
                LblUcaseUnMask = (TextBlock)FindName("LblUcaseUnMask");
                lblcurrLng = (TextBlock)FindName("lblcurrLng");
                MaskCurr = (MaskedEdit)FindName("MaskCurr");
                LblCurrUnMask = (TextBlock)FindName("LblCurrUnMask");
                ChkFixRight = (CheckBox)FindName("ChkFixRight");
                MaskYear = (MaskedEdit)FindName("MaskYear");
                MaskAge = (MaskedEdit)FindName("MaskAge");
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
