using System;
using System.Diagnostics;
using System.Windows;

namespace MaskedEditDemo
{
    public partial class App : Application
    {
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
            }
            else
            {
                _contentLoaded = true;
                Application.LoadComponent(this, new Uri("/MaskedEditDemo;component/App.xaml", UriKind.Relative));
            }
        }
    }
}
