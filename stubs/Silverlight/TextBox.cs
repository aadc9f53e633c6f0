// Stands in for the Silverlight runtime: the text box and password box, with the editing a key
// does and the TextChanged/SelectionChanged events queued after the input.
using System;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(TextBox), new PropertyMetadata(0));
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextBox), new PropertyMetadata(false));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBox), new PropertyMetadata(TextWrapping.NoWrap));

        private int _selectionStart;
        private int _selectionLength;
        private bool _textChangedQueued;
        private bool _selectionChangedQueued;

        public string Text { get { return (string)GetValue(TextProperty) ?? ""; } set { SetValue(TextProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }

        /// <summary>
        /// Setting it keeps the selection length where the text allows.
        /// </summary>
        public int SelectionStart
        {
            get { return _selectionStart; }
            set { Select(value, _selectionLength); }
        }

        public int SelectionLength
        {
            get { return _selectionLength; }
            set { Select(_selectionStart, value); }
        }

        public string SelectedText
        {
            get { return Text.Substring(_selectionStart, _selectionLength); }
            set { Replace(value ?? "", false); }
        }

        /// <summary>
        /// Raised after the input that changed the text, once however often it changed meanwhile;
        /// text set inside a handler gets its own TextChanged later.
        /// </summary>
        public event TextChangedEventHandler TextChanged;

        public event RoutedEventHandler SelectionChanged;

        /// <summary>
        /// Negative values throw; values past the text end stop at the end.
        /// </summary>
        public void Select(int start, int length)
        {
            if (start < 0 || length < 0)
                throw new ArgumentOutOfRangeException(start < 0 ? "start" : "length");
            int textLength = Text.Length;
            start = Math.Min(start, textLength);
            length = Math.Min(length, textLength - start);
            if (start == _selectionStart && length == _selectionLength)
                return;
            _selectionStart = start;
            _selectionLength = length;
            QueueSelectionChanged();
        }

        /// <summary>
        /// The caret shows when the box takes the focus, and SelectionChanged follows.
        /// </summary>
        internal override void ShowFocus()
        {
            QueueSelectionChanged();
        }

        private void QueueSelectionChanged()
        {
            if (!_selectionChangedQueued)
            {
                _selectionChangedQueued = true;
                Deployment.Current.Dispatcher.BeginInvoke(RaiseSelectionChanged);
            }
        }

        public void SelectAll()
        {
            Select(0, Text.Length);
        }

        private void RaiseSelectionChanged()
        {
            _selectionChangedQueued = false;
            if (SelectionChanged != null)
                SelectionChanged(this, new RoutedEventArgs { OriginalSource = this });
        }

        private void RaiseTextChanged()
        {
            _textChangedQueued = false;
            if (TextChanged != null)
                TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
        }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == TextProperty)
            {
                Select(_selectionStart, _selectionLength);
                if (!_textChangedQueued)
                {
                    _textChangedQueued = true;
                    Deployment.Current.Dispatcher.BeginInvoke(RaiseTextChanged);
                }
            }
        }

        /// <summary>
        /// Puts the text in place of the selection within MaxLength, the caret after it.
        /// </summary>
        private void Replace(string text, bool limit)
        {
            if (limit)
            {
                if (MaxLength > 0)
                {
                    int room = MaxLength - (Text.Length - _selectionLength);
                    if (room <= 0)
                        return;
                    if (text.Length > room)
                        text = text.Substring(0, room);
                }
            }
            int start = _selectionStart;
            Text = Text.Remove(start, _selectionLength).Insert(start, text);
            Select(start + text.Length, 0);
        }

        /// <summary>
        /// The character a key types on a US keyboard, or '\0' for a key that types none.
        /// </summary>
        internal static char KeyChar(Key key, int platformKeyCode, bool shift)
        {
            // Letters follow Shift alone and other keys map by a US layout, with Caps Lock and the
            // host's layout ignored; Silverlight takes typed characters from the system's text
            // input.
            if (key >= Key.A && key <= Key.Z)
                return shift ? (char)('A' + (key - Key.A)) : (char)('a' + (key - Key.A));
            if (key >= Key.D0 && key <= Key.D9)
                return shift ? ")!@#$%^&*("[key - Key.D0] : (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return (char)('0' + (key - Key.NumPad0));
            switch (key)
            {
                case Key.Space: return ' ';
                case Key.Multiply: return '*';
                case Key.Add: return '+';
                case Key.Subtract: return '-';
                case Key.Decimal: return '.';
                case Key.Divide: return '/';
                case Key.Unknown: return platformKeyCode > 0 ? (char)platformKeyCode : '\0';
            }
            return '\0';
        }

        internal override void DefaultKey(KeyEventArgs e)
        {
            bool control = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            int start = _selectionStart;
            int end = start + _selectionLength;
            switch (e.Key)
            {
                case Key.Back:
                    if (_selectionLength == 0 && start > 0)
                        Select(start - 1, 1);
                    Replace("", false);
                    break;
                case Key.Delete:
                    if (_selectionLength == 0 && start < Text.Length)
                        Select(start, 1);
                    Replace("", false);
                    break;
                // With no anchor kept, Shift+Left always grows the selection at its start and
                // Shift+Right at its end: caret at 3, Shift+Left selects 2 to 3, then Shift+Right
                // selects 2 to 4, where Silverlight would return to the caret at 3.
                case Key.Left:
                    if (shift)
                        Select(Math.Max(0, start - 1), end - Math.Max(0, start - 1));
                    else
                        Select(_selectionLength > 0 ? start : Math.Max(0, start - 1), 0);
                    break;
                case Key.Right:
                    if (shift)
                        Select(start, Math.Min(Text.Length, end + 1) - start);
                    else
                        Select(_selectionLength > 0 ? end : Math.Min(Text.Length, end + 1), 0);
                    break;
                // Home and End go to the ends of the whole text, also in a multi-line box;
                // Silverlight goes to the ends of the current line.
                case Key.Home:
                    Select(0, shift ? end : 0);
                    break;
                case Key.End:
                    Select(shift ? start : Text.Length, shift ? Text.Length - start : 0);
                    break;
                case Key.Enter:
                    if (!AcceptsReturn)
                        return;
                    Replace("\r", true);
                    break;
                default:
                    if (control)
                    {
                        // Of the Ctrl shortcuts only A, C and V act; the rest, Ctrl+X included,
                        // change nothing and stay unhandled, while Silverlight's TextBox also cuts
                        // on Ctrl+X.
                        if (e.Key == Key.A)
                            SelectAll();
                        else if (e.Key == Key.C)
                            Clipboard.SetText(SelectedText);
                        else if (e.Key == Key.V)
                            Replace(Clipboard.GetText(), true);
                        else
                            return;
                        break;
                    }
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
                        return;
                    char c = KeyChar(e.Key, e.PlatformKeyCode, shift);
                    if (c == '\0')
                        return;
                    Replace(c.ToString(), true);
                    break;
            }
            e.Handled = true;
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(""));
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar", typeof(char), typeof(PasswordBox), new PropertyMetadata('\u25CF'));
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(PasswordBox), new PropertyMetadata(0));

        private bool _changedQueued;

        public string Password { get { return (string)GetValue(PasswordProperty) ?? ""; } set { SetValue(PasswordProperty, value); } }
        public char PasswordChar { get { return (char)GetValue(PasswordCharProperty); } set { SetValue(PasswordCharProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }

        public event RoutedEventHandler PasswordChanged;

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == PasswordProperty && !_changedQueued)
            {
                _changedQueued = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    _changedQueued = false;
                    if (PasswordChanged != null)
                        PasswordChanged(this, new RoutedEventArgs { OriginalSource = this });
                });
            }
        }

        /// <summary>
        /// The caret stays at the end: characters are added there and Back removes the last one.
        /// </summary>
        internal override void DefaultKey(KeyEventArgs e)
        {
            // Delete, the arrows, Home and End type no character, so they change nothing and stay
            // unhandled; Silverlight's PasswordBox moves its caret and selection with them.
            if (e.Key == Key.Back)
            {
                if (Password.Length > 0)
                    Password = Password.Substring(0, Password.Length - 1);
            }
            else
            {
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != 0)
                    return;
                char c = TextBox.KeyChar(e.Key, e.PlatformKeyCode, (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
                if (c == '\0')
                    return;
                if (MaxLength == 0 || Password.Length < MaxLength)
                    Password += c;
            }
            e.Handled = true;
        }
    }
}
