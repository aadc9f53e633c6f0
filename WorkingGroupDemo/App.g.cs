using System;
using System.Diagnostics;
using System.Windows;

namespace WorkingGroupDemo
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
                Application.LoadComponent(this, new Uri("/WorkingGroupDemo;component/App.xaml", UriKind.Relative));
            }
        }
    }
}
