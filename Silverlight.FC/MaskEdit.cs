/*
 * A TextBox that holds its text to a character mask. When the control loads, the Mask string is
 * expanded into a displayed template plus three parallel per-position arrays: the slot kind, the
 * key class each slot accepts, and the source mask character. A Mask written in the
 * RIGHTNUMBER(...) shorthand is first rewritten into ordinary mask characters. OnKeyDown handles
 * deletion and caret movement itself and lets a typed character through only for an input slot or
 * a separator or sign key, raising MaxLength by one so it fits. TextChanged then reads that extra
 * character, checks it against the slot and rebuilds Text from _LastTextMask, the last accepted
 * text. TextUnMask strips the template back out of the current Text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Linq.Expressions;
using Silverlight.FC.Core;
using System.Windows.Media;

namespace Silverlight.FC
{
    /// <summary>
    /// Mask, PromptCharacter and CultureInput are read only once, when the control loads, so
    /// changing them afterwards does not rebuild the template.
    /// </summary>
    public class MaskEdit : TextBox
    {
        /// <summary>
        /// Constructor for this Class
        /// </summary>
        public MaskEdit()
        {
            // All parsing and event wiring wait for Loaded, so that property values set in markup
            // are already in place when the template is built.
            this.Loaded += new RoutedEventHandler(MaskEdit_Loaded);
        }

        #region Private Fields

        /// <summary>
        /// Holds valid Keypress for any character 
        /// </summary>
        private const string _ValidChar = "9ACZ#X";

        /// <summary>
        /// Inside a mask, the character after a backslash is shown literally and takes no input;
        /// the backslash itself produces no slot.
        /// </summary>
        private const char _EscapeChar = '\\';

        /// <summary>
        /// Holds valid Keypress for character formation
        /// </summary>
        private const string _ValidModifyChar = "UL";

        /// <summary>
        /// Holds valid Symbolic character
        /// </summary>
        private const char _ValidSignalChar = 'S';

        /// <summary>
        /// Holds valid delimit character
        /// </summary>
        private const string _DelimitChar = "/:.";

        /// <summary>
        /// Hold valid Symbol
        /// </summary>
        private const string _SymbolChar = " @$*%,";


        private bool _InputToUpper = false;
        private bool _InputToLower = false;
        /// <summary>
        /// Set when the mask contains an 'S' slot; only then are sign keys previewed and a leading
        /// sign stripped by LoadText.
        /// </summary>
        private bool _ShowSignal = false;

        /// <summary>
        /// Captured at load and restored whenever the value becomes positive again.
        /// </summary>
        private Brush _NormalBackground;
        private Brush _NormalForeground;

        /// <summary>
        /// Keeps reference of mask formatted
        /// </summary>
        private StringBuilder _LastTextMask = null;

        /// <summary>
        /// array with type of internal chars
        /// </summary>
        private char[] _MaskInternalType = null;

        /// <summary>
        /// array with valid input chars for mask
        /// </summary>
        private char[] _MaskInputChar = null;

        /// <summary>
        /// array with original mask
        /// </summary>
        private char[] _MaskTemplate = null;

        /// <summary>
        /// These three flags record whether the mask has '.', '/' or ':' separators; OnKeyDown
        /// treats the matching keys as jump keys only when the flag is set.
        /// </summary>
        private bool _HasDecimalMask = false;
        private bool _HasDateSepMask = false;
        private bool _HasTimeSepMask = false;

        /// <summary>
        /// Flag to set validity preview of key
        /// </summary>
        private bool _keyPreviewValid = false;

        /// <summary>
        /// Flag to set special key preview to not control
        /// </summary>
        private bool _keyPreviewUnknown = false;

        /// <summary>
        /// Atual cursor position, always the firt of selection if has
        /// </summary>
        private int _CursorPosition = -1;

        /// <summary>
        /// Using auxiliary formted mask for preservation
        /// </summary>
        private string _MaskFormated = "";

        /// <summary>
        /// With the mask to formatted
        /// </summary>
        private string _MaskToApply = "";

        /// <summary>
        /// first position valid
        /// </summary>
        private int _InputFirstPos = -1;
        
        /// <summary>
        /// last position valid
        /// </summary>
        private int _InputLastPos = -1;

        /// <summary>
        /// True when every input slot accepts the same key class; deleting then pulls the following
        /// entered characters left to close the gap.
        /// </summary>
        private bool _ShiftLeftOnDelete = false;

        /// <summary>
        /// Right-aligned numeric mode, switched on only by a valid RIGHTNUMBER mask: digits enter
        /// at a fixed anchor and earlier digits move left.
        /// </summary>
        private bool _Rightbehavior = false;
        /// <summary>
        /// Keeps TextChanged idle until MaskEdit_Loaded has built the arrays, because LoadText sets
        /// Text while those handlers are not yet attached.
        /// </summary>
        private bool _Loaded = false;
        /// <summary>
        /// Snapshot taken in OnKeyDown when a key is typed over a selection; TextChanged restores
        /// it, clears the selection, inserts the key and then sets it back to null.
        /// </summary>
        private TextPreview _SavedPreview = null;
        /// <summary>
        /// Anchor caret index for right mode: the decimal separator position, or one past the last
        /// input slot when there is no decimal. OnGotFocus recomputes it each time the control gets
        /// focus.
        /// </summary>
        private int _DefaultRightCursorPos;
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Dependency Property of Mask
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(MaskEdit), new PropertyMetadata(""));

        /// <summary>
        /// Dependency Property of PromptCharacter
        /// </summary>
        public static readonly DependencyProperty PromptCharacterProperty = DependencyProperty.Register("PromptCharacter", typeof(char), typeof(MaskEdit), new PropertyMetadata('_'));

        /// <summary>
        /// Dependency Property of CultureInput
        /// </summary>
        public static readonly DependencyProperty CultureInputProperty = DependencyProperty.Register("CultureInput", typeof(string), typeof(CompareValidator), new PropertyMetadata("", CultureInputPropertyCallBack));

        /// <summary>
        /// Dependency Property of Culture
        /// </summary>
        private static readonly DependencyProperty CultureProperty = DependencyProperty.Register("Culture", typeof(System.Globalization.CultureInfo), typeof(MaskEdit), new PropertyMetadata(new System.Globalization.CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.ToString())));

        /// <summary>
        /// Dependency Property of FilterText
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(MaskEdit), new PropertyMetadata(""));

        /// <summary>
        /// Dependency Property of NegativeBackground
        /// </summary>
        public static readonly DependencyProperty NegativeBackgroundProperty = DependencyProperty.Register("NegativeBackground", typeof(Brush), typeof(MaskEdit), new PropertyMetadata(null));

        /// <summary>
        /// Dependency Property of NegativeForeground
        /// </summary>
        public static readonly DependencyProperty NegativeForegroundProperty = DependencyProperty.Register("NegativeForeground", typeof(Brush), typeof(MaskEdit), new PropertyMetadata(null));

        /// <summary>
        /// Dependency Property of PreserveTextCulture
        /// </summary>
        public static readonly DependencyProperty PreserveTextCultureProperty = DependencyProperty.Register("PreserveTextCulture", typeof(bool), typeof(MaskEdit), new PropertyMetadata(false));

        /// <summary>
        /// Dependency Property of TextUnMask
        /// </summary>
        public static readonly DependencyProperty TextUnMaskProperty = DependencyProperty.Register("TextUnMask", typeof(string), typeof(MaskEdit), new PropertyMetadata(""));

        #endregion

        #region Properties

        /// <summary>
        /// Access Method for Mask
        /// </summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        /// <summary>
        /// Access Method for PromptCharacter
        /// </summary>
        public char PromptCharacter
        {
            get { return (char)GetValue(PromptCharacterProperty); }
            set { SetValue(PromptCharacterProperty, value); }
        }

        /// <summary>
        /// Access Method for CultureInput
        /// </summary>
        public string CultureInput
        {
            get
            {
                return (string)GetValue(CultureInputProperty);
            }
            set
            {
                SetValue(CultureInputProperty, value);
            }
        }

        /// <summary>
        /// Access Method for Culture
        /// </summary>
        private CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        /// <summary>
        /// Access Method for FilterText
        /// </summary>
        public string FilterText
        {
            get { return (string)GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// Access Method for NegativeBackground
        /// </summary>
        public Brush NegativeBackground
        {
            get { return (Brush)GetValue(NegativeBackgroundProperty); }
            set { SetValue(NegativeBackgroundProperty, value); }
        }

        /// <summary>
        /// Access Method for NegativeForeground
        /// </summary>
        public Brush NegativeForeground
        {
            get { return (Brush)GetValue(NegativeForegroundProperty); }
            set { SetValue(NegativeForegroundProperty, value); }
        }

        /// <summary>
        /// Access Method for PreserveTextCulture
        /// </summary>
        public bool PreserveTextCulture
        {
            get { return (bool)GetValue(PreserveTextCultureProperty); }
            set { SetValue(PreserveTextCultureProperty, value); }
        }
        /// <summary>
        /// Access Method for TextUnMask
        /// </summary>
        public string TextUnMask
        {
            get
            {
                // Each read recomputes the value from the current Text and stores it in the
                // dependency property, so the value returned is never stale.
                SetValue(TextUnMaskProperty, UnMaskText());
                return (string)GetValue(TextUnMaskProperty);
            }
            private set { SetValue(TextUnMaskProperty, value); }
        }

        #endregion

        #region CallBacks

        /// <summary>
        /// Turns a culture name into a CultureInfo; if construction throws (for example on an
        /// unrecognised name), the thread's current culture is used instead.
        /// </summary>
        private static void CultureInputPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                d.SetValue(CultureProperty, new System.Globalization.CultureInfo((string)e.NewValue));
            }
            catch
            {
                d.SetValue(CultureProperty, System.Threading.Thread.CurrentThread.CurrentCulture);
            }
        }

        #endregion

        #region Events
        
        /// <summary>
        /// Completes a key that OnKeyDown let through. At this point Text is one character longer
        /// than _LastTextMask, and the typed character sits at _CursorPosition. The handler either
        /// reverts to _LastTextMask or overwrites the slot with the key, then saves the new text as
        /// the last accepted value.
        /// </summary>
        private void MaskEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Não processar antes de acabada a inicialização
            if (!_Loaded)
                return;

            // A Text equal to the last accepted text, or a change that OnKeyDown did not preview,
            // is not a typed key (it comes from code or from this handler itself), so only the
            // MaxLength raised for the key is put back.
            if (_LastTextMask.ToString() == this.Text || !_keyPreviewValid)
            {
                this.MaxLength = _MaskFormated.Length;
                return;
            }

            //Effective Key pressed
            char MaskKey = '\0';
            string Key = "";
            //Derived Key pressed
            int derivedCursorPosition = _DefaultRightCursorPos;
            // In right mode at the anchor, the key is inserted at the anchor, but its target is
            // the nearest empty slot to the left, whose accepted key class is used for validation.
            if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
            {
                int? derivedPos = GetRightNextEmptyPosition();
                if (derivedPos.HasValue)
                {
                    derivedCursorPosition = derivedPos.Value;
                    MaskKey = _MaskInputChar[derivedCursorPosition];
                }
                // Both branches read the inserted character at the caret, because that is where
                // the TextBox placed it.
                Key = this.Text.Substring(_CursorPosition, 1);
            }
            else
            {
                MaskKey = _MaskInputChar[_CursorPosition];
                Key = this.Text.Substring(_CursorPosition, 1);
            }



            //Se Entrada for case sensitive
            if (_InputToLower)
                Key = Key.ToLower();
            else if (_InputToUpper)
                Key = Key.ToUpper();

            // The key was typed over a selection. The pre-key text and selection are restored, the
            // entered characters in the selection are cleared to the prompt, and the key is then
            // re-inserted at the caret, so that the splice below sees the same shape as an
            // ordinary insert.
            if (_SavedPreview!=null){
                this.Text = _SavedPreview.Text;
                this.Select(_SavedPreview.SelectionStart, _SavedPreview.SelectionLength);
                SelectionStart = _SavedPreview.SelectionStart;
                _SavedPreview = null;
                ClearValueToMask();
                this.Select(_CursorPosition, 0);
                // With uniform input slots, the cleared gap is closed first, so the key lands
                // before the remaining characters.
                if (_ShiftLeftOnDelete)
                {
                    ShiftLeft(_CursorPosition);
                    this.Select(_CursorPosition, 0);
                }
                string NextPart = this.Text.Substring(0, _CursorPosition);
                NextPart += Key;
                NextPart += this.Text.Substring(_CursorPosition);
                this.Text = NextPart;
                this.Select(_CursorPosition, 0);
            }
            // Sign and separator keys do not fill a slot; they change the sign or move the caret.
            if (_keyPreviewUnknown)
            {
                bool KeyIsNegativeSignal = KeyHelper.IsNegativeSignal(Key, Culture);
                bool KeyIsPositiveSignal = KeyHelper.IsPositiveSignal(Key, Culture);
                bool KeyIsDecimalPlaceholder = KeyHelper.IsDecimalPlacehoder(Key, Culture);
                bool KeyIsDateplaceholder = KeyHelper.IsDatePlaceholder(Key, Culture);
                bool KeyIsTimeplaceholder = KeyHelper.IsTimePlaceholder(Key, Culture);

                Boolean valid = false;

                // A sign key recolours the control and writes the culture's negative or positive
                // sign (its first character) into every 'S' slot of the mask.
                if (KeyIsPositiveSignal || KeyIsNegativeSignal)
                {
                    valid = true;
                    if (KeyIsNegativeSignal)
                    {
                        if (NegativeBackground != null)
                            this.Background = NegativeBackground;
                        if (NegativeForeground != null)
                            this.Foreground = NegativeForeground;
                    }
                    else if (KeyIsPositiveSignal)
                    {
                        this.Background = _NormalBackground;
                        this.Foreground = _NormalForeground;
                    }

                    // Restoring _LastTextMask drops the inserted sign character before the sign
                    // slots are rewritten.
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                    char[] MaskedTextValue = this.Text.ToCharArray();
                    int[] SignalPos = GetSignalPosition();
                    foreach (int spos in SignalPos)
                    {
                        if (KeyIsNegativeSignal)
                            MaskedTextValue[spos] = CultureHelper.GetNegativeSignal(Culture).ToCharArray()[0];
                        else if (KeyIsPositiveSignal)
                            MaskedTextValue[spos] = CultureHelper.GetPositiveSignal(Culture).ToCharArray()[0];
                    }
                    StringBuilder MaskFormated = new StringBuilder();
                    foreach (char ch in MaskedTextValue)
                        MaskFormated.Append(ch);
                    this.Text = MaskFormated.ToString();
                }
                else if (KeyIsDecimalPlaceholder)
                {
                    valid = true;
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                    int DecPos = (int)GetDecimalPosition();
                    DecPos = NextInputPosition(DecPos);
                    this.Select(DecPos, 0);
                    _CursorPosition = DecPos;
                }
                else if (KeyIsDateplaceholder)
                {
                    // A date separator key moves the caret to the input slot after the first '/'
                    // to the right of the caret. When none is to the right, it wraps to the first
                    // input slot. Example: with mask 99/99/9999 and the caret at 1, the separators
                    // are at 2 and 5, so NextInputPosition(2) puts the caret at 3.
                    valid = true;
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                    int[] DateplacehoderPos = GetDatePlacehoderPosition();
                    int mustGoTo = -1;
                    foreach (int curPos in DateplacehoderPos)
                    {
                        if (curPos > _CursorPosition)
                        {
                            mustGoTo = NextInputPosition(curPos);
                            break;
                        }
                    }
                    if ((mustGoTo == -1) && (DateplacehoderPos.Length > 0))
                        mustGoTo = NextInputPosition(0);

                    if (mustGoTo != -1)
                    {
                        this.Select(mustGoTo, 0);
                        _CursorPosition = mustGoTo;
                    }

                }
                else if (KeyIsTimeplaceholder)
                {
                    // Same rule as the date key, applied to ':' separators.
                    valid = true;
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                    int[] TimeplacehoderPos = GetTimePosition();
                    int mustGoTo = -1;
                    foreach (int curPos in TimeplacehoderPos)
                    {
                        if (curPos > _CursorPosition)
                        {
                            mustGoTo = NextInputPosition(curPos);
                            break;
                        }
                    }
                    if ((mustGoTo == -1) && (TimeplacehoderPos.Length > 0))
                        mustGoTo = NextInputPosition(0);

                    if (mustGoTo != -1)
                    {
                        this.Select(mustGoTo, 0);
                        _CursorPosition = mustGoTo;
                    }

                }

                // An unrecognised key reverts the text; a recognised one keeps the rebuilt text as
                // the last accepted value.
                if (!valid)
                {
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                }
                else
                {
                    _LastTextMask = new StringBuilder(this.Text);
                    this.Select(_CursorPosition, 0);
                }
            }
            else
            {
                // The key is checked against the slot's mask character and the FilterText; a
                // rejected key just restores the last accepted text.
                if (!KeyHelper.IsValidKeyAtPos(MaskKey, Key, this.FilterText))
                {
                    this.Text = _LastTextMask.ToString();
                    this.Select(_CursorPosition, 0);
                }
                else if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                {
                    this.Text = _LastTextMask.ToString();
                    ShiftLeft(derivedCursorPosition);
                    _MaskInternalType[_DefaultRightCursorPos - 1] = (char)InternalTypeEnum.inputedChar;
                    string PreText = this.Text.Substring(0, _DefaultRightCursorPos - 1);
                    PreText += Key;
                    PreText += this.Text.Substring(_DefaultRightCursorPos);
                    this.Text = PreText;
                    _CursorPosition = _DefaultRightCursorPos;
                    this.Select(_CursorPosition, 0);
                    _LastTextMask = new StringBuilder(this.Text);
                }
                else
                {

                    _MaskInternalType[_CursorPosition] = (char)InternalTypeEnum.inputedChar;
                    string PreText = this.Text.Substring(0, _CursorPosition);
                    PreText += Key;
                    PreText += this.Text.Substring(_CursorPosition + 2);
                    this.Text = PreText;
                    _CursorPosition = NextInputPosition(_CursorPosition + 1);
                    this.Select(_CursorPosition, 0);
                    _LastTextMask = new StringBuilder(this.Text);
                }
            }

            //EDIT SIZE
            this.MaxLength = _MaskFormated.Length;
        }

        /// <summary>
        /// Keeps the caret between the first input slot and one past the last input slot. In right
        /// mode the caret is also held at or after the anchor, so digits left of the anchor can
        /// only be reached through typing.
        /// </summary>
        private void MaskEdit_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (this.SelectionStart > _InputLastPos + 1)
            {
                _CursorPosition = _InputLastPos + 1;
                this.Select(_CursorPosition, 0);
            }
            else if (this.SelectionStart < _InputFirstPos)
            {
                _CursorPosition = _InputFirstPos;
                this.Select(_CursorPosition, 0);
            }
            if (_Rightbehavior && (this.SelectionStart < _DefaultRightCursorPos))
            {
                _CursorPosition = _DefaultRightCursorPos;
                this.Select(_CursorPosition, 0);
            }
            _CursorPosition = this.SelectionStart;
        }

        /// <summary>
        /// The order matters: the mask is rewritten, validated (an invalid mask throws) and
        /// expanded before LoadText formats the existing Text. The handlers are attached only
        /// afterwards, so loading does not trigger them.
        /// </summary>
        private void MaskEdit_Loaded(object sender, RoutedEventArgs e)
        {
            this.AcceptsReturn = false;

            _NormalBackground = this.Background;
            _NormalForeground = this.Foreground;

            CreatePartternMask();
            if (!IsValidMask())
                throw new Exception(Resource.MaskEdit_MaskInvalid);

            InitTextMask();
            
            LoadText();

            this.SelectionChanged += new RoutedEventHandler(MaskEdit_SelectionChanged);
            this.TextChanged += new TextChangedEventHandler(MaskEdit_TextChanged);
            this.LostFocus += new RoutedEventHandler(MaskEdit_LostFocus);
            _LastTextMask = new StringBuilder(this.Text);

            _Loaded = true;
        }

        /// <summary>
        /// When focus is lost, the caret is parked on the last integer slot (right mode, with a
        /// decimal), on the last input slot (right mode, no decimal) or on the first input slot
        /// (otherwise).
        /// </summary>
        private void MaskEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_Rightbehavior)
            {
                int? decimalPos = null;
                if (_HasDecimalMask)
                {
                    decimalPos = GetDecimalPosition();
                    _CursorPosition = PreviusInputPosition((int)decimalPos);
                }
                if (!decimalPos.HasValue)
                {
                    _CursorPosition = _InputLastPos;
                }
            }
            else
            {
                _CursorPosition = _InputFirstPos;
            }
            this.Select(_CursorPosition, 0);
        }

        /// <summary>
        /// In right mode, focus recomputes the anchor and places the caret on it, so typing starts
        /// there.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (_Rightbehavior)
            {
                
                int? decimalPos = GetDecimalPosition();
                if (decimalPos.HasValue)
                    _DefaultRightCursorPos = (int)decimalPos;
                else
                    _DefaultRightCursorPos = _InputLastPos + 1;
                this.Select(_DefaultRightCursorPos, 0);
                _CursorPosition = this.SelectionStart;
            }
        }
        /// <summary>
        /// Decides what the TextBox may do with each key. Deletion and navigation are carried out
        /// here and marked handled. A printable key is let through only when it can fill a slot or
        /// is a sign or separator key, and _keyPreviewValid then tells TextChanged to process it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Both flags are reset on every key, so a preview never carries over to a later,
            // unrelated text change.
            _keyPreviewValid = false;
            _keyPreviewUnknown = false;

            bool Control = ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
            bool Shift = ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
            bool Backspace = (e.Key == Key.Back);
            bool Delete = (e.Key == Key.Delete);

            if ((Backspace) || (Delete))
            {
                // In right mode at the anchor, Backspace or Delete removes the last integer digit
                // and right-aligns the rest.
                if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                {
                    ShiftRight();
                    this.Select(_DefaultRightCursorPos, 0);
                }
                else if (this.SelectionLength != 0)
                {
                    ClearValueToMask();
                    if (Delete)
                    {
                        this.Select(_CursorPosition, 0);
                        if (_ShiftLeftOnDelete)
                        {
                            ShiftLeft(_CursorPosition);
                            this.Select(_CursorPosition, 0);
                        }
                    }
                    else
                    {
                        // Backspace after clearing a selection steps the caret back to the
                        // previous input slot, unless it is already on the first input slot.
                        if (_CursorPosition > _InputFirstPos)
                        {
                            _CursorPosition--;
                            _CursorPosition = PreviusInputPosition(_CursorPosition);
                        }
                        this.Select(_CursorPosition, 0);
                    }
                }
                else if (Delete)
                {
                    this.Select(_CursorPosition, 1);
                    ClearValueToMask();
                    this.Select(_CursorPosition, 0);
                    if (_ShiftLeftOnDelete)
                    {
                        ShiftLeft(_CursorPosition);
                        this.Select(_CursorPosition, 0);
                    }
                }
                else
                {
                    // A plain Backspace clears the input slot before the caret; at the first input
                    // slot nothing is cleared.
                    if (_CursorPosition > _InputFirstPos)
                    {
                        _CursorPosition = PreviusInputPosition(_CursorPosition - 1);
                        this.Select(_CursorPosition, 1);
                        ClearValueToMask();
                    }
                    this.Select(_CursorPosition, 0);
                }

                // The key is always marked handled, so the TextBox never deletes characters on its
                // own, which would break the one-slot-per-character layout.
                e.Handled = true;
                _LastTextMask = new StringBuilder(this.Text);
            }
            else if (e.Key == Key.Tab)
            {
                e.Handled = false;
            }
            else if (KeyHelper.IsClipboadPaste(e.Key))
            {
                e.Handled = true;
                _LastTextMask = new StringBuilder(this.Text);
            }
            else if (KeyHelper.IsMoveKey(e.Key))
            {
                e.Handled = true;
                if (e.Key == Key.Left)
                {
                    // Ctrl+Left jumps to index 0, which MaskEdit_SelectionChanged then pulls
                    // forward to the first input slot.
                    if (Control && !Shift)
                    {
                        _CursorPosition = 0;
                        this.Select(_CursorPosition, 0);
                    }
                    else if (Control && Shift)
                    {
                        // Ctrl+Shift+Left selects from the first input slot up to the caret.
                        int selEndpos = _CursorPosition;
                        this.Select(_InputFirstPos, selEndpos - _InputFirstPos);
                        _CursorPosition = _InputFirstPos;
                    }
                    else if (Shift)
                    {
                        // Shift+Left is passed to the TextBox only while the caret is past the
                        // first input slot, so the selection cannot reach the leading literals.
                        if (_CursorPosition > _InputFirstPos)
                            e.Handled = false;
                    }
                    else if (_CursorPosition > _InputFirstPos)
                    {
                        // PreviusInputPosition skips literal slots; it can return -1 when nothing
                        // lies to the left, in which case the selection is left unchanged.
                        _CursorPosition = PreviusInputPosition(_CursorPosition - 1);
                        if (_CursorPosition >= _InputFirstPos)
                            this.Select(_CursorPosition, 0);
                    }
                }
                else if (e.Key == Key.Right)
                {
                    // Ctrl+Right moves to the last mask index; MaskEdit_SelectionChanged clamps it
                    // to one past the last input slot.
                    if (Control && !Shift)
                    {
                        _CursorPosition = _MaskInternalType.Length - 1;
                        this.Select(_CursorPosition, 0);
                    }
                    else if (Control && Shift)
                    {
                        int selEndpos = _CursorPosition;
                        this.Select(selEndpos, _InputLastPos - selEndpos + 1);
                        _CursorPosition = _InputLastPos;
                    }
                    else if (Shift)
                    {
                        // Shift+Right is passed to the TextBox only while the selection end stays
                        // within the last input slot.
                        if ((_CursorPosition + this.SelectionLength) <= _InputLastPos)
                            e.Handled = false;
                    }
                    else if (_CursorPosition <= _InputLastPos)
                    {
                        // Steps to the next input slot past the caret, never beyond one past the
                        // last input slot.
                        _CursorPosition = NextInputPosition(_CursorPosition + 1);
                        if (_CursorPosition > _InputLastPos)
                            _CursorPosition = _InputLastPos + 1;
                        this.Select(_CursorPosition, 0);
                    }
                }
                else if ((e.Key == Key.Home) || (e.Key == Key.PageUp))
                {
                    // Ctrl+Shift+Home selects back to the first input slot; Home and PageUp
                    // otherwise move to it.
                    if ((Control) && (Shift) && (e.Key == Key.Home))
                    {
                        int selEndpos = _CursorPosition - _InputFirstPos;
                        this.Select(_InputFirstPos, selEndpos);
                    }
                    else
                    {
                        _CursorPosition = _InputFirstPos;
                        this.Select(_CursorPosition, 0);
                    }
                }
                else if ((e.Key == Key.End) || (e.Key == Key.PageDown))
                {
                    // Ctrl+Shift+End selects through the last input slot; End and PageDown
                    // otherwise move just past it.
                    if ((Control) && (Shift) && (e.Key == Key.End))
                    {
                        int selEndpos = _InputLastPos - _CursorPosition + 1;
                        this.Select(_CursorPosition, selEndpos);
                    }
                    else
                    {
                        _CursorPosition = _InputLastPos + 1;
                        this.Select(_CursorPosition, 0);
                    }
                }
            }
            else
            {
                // Other keys start out handled (blocked). They are released only in the cases
                // below, where MaxLength is raised by one, because Text already fills the full
                // template length.
                e.Handled = true;

                // The sign, decimal, date and time checks run in that order, and the first match
                // marks the key as a jump or sign key.
                if (_ShowSignal)
                {
                    if (KeyHelper.IsSignalKeyPreview(e.Key))
                        _keyPreviewUnknown = true;
                }
                if (_HasDecimalMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsDecimalKeyPreview(e.Key))
                        _keyPreviewUnknown = true;
                }
                if (_HasDateSepMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsDateplaceholderKeyPreview(e.Key))
                        _keyPreviewUnknown = true;
                }
                if (this._HasTimeSepMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsTimeplaceholderKeyPreview(e.Key))
                        _keyPreviewUnknown = true;
                }

                if (_keyPreviewUnknown)
                {
                    this.MaxLength++;
                    e.Handled = false;
                    _keyPreviewValid = true;
                }
                // A slot-filling key needs the caret inside the input range, or at the anchor in
                // right mode, and must not already have been accepted as a jump or sign key.
                if ((_CursorPosition >= _InputFirstPos) && ((_CursorPosition <= _InputLastPos) || (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)) && (!_keyPreviewValid))
                {
                    _SavedPreview = null;
                    // At the anchor, a key is let through only while an empty integer slot
                    // remains; once the integer part is full, GetRightNextEmptyPosition returns
                    // null and typing is ignored.
                    if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                    {
                        int? testRight = GetRightNextEmptyPosition();
                        if (testRight.HasValue)
                        {
                            this.MaxLength++;
                            e.Handled = false;
                            _keyPreviewValid = true;
                        }
                    }
                    else if (_MaskInputChar[_CursorPosition] != (char)InputCharType.noInputeChar)
                    {
                        if (SelectionLength > 0)
                        {
                            _SavedPreview = new TextPreview();
                            _SavedPreview.SelectionLength = SelectionLength;
                            _SavedPreview.SelectionStart = SelectionStart;
                            _SavedPreview.Text = this.Text;
                        }
                        this.MaxLength++;
                        e.Handled = false;
                        _keyPreviewValid = true;
                    }
                }


            }

            base.OnKeyDown(e);
        }

        #endregion

        /// <summary>
        /// Text and selection as they stood before a key was typed over a selection.
        /// </summary>
        private class TextPreview
        {
            public int SelectionStart { get; set; }
            public int SelectionLength { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// Carrega o texto atual
        /// </summary>
        /// <param name="DataInput">Valor a ser formatadad para preenchiment</param>
        public void LoadText(string DataInput)
        {
            // An empty value shows the bare template.
            if (DataInput.Length == 0)
            {
                this.Text = _MaskFormated;
                _LastTextMask = new StringBuilder(this.Text);
                return;
            }
            string FormatedDataInput = DataInput;
            Boolean Negativo = false;
     
            // With a sign slot in the mask, a leading culture sign is removed from the value; a
            // negative sign is remembered for colouring and for the sign slots.
            if (_ShowSignal)
            {
                if (FormatedDataInput.StartsWith(CultureHelper.GetNegativeSignal(this.Culture)))
                {
                    Negativo = true;
                    FormatedDataInput = FormatedDataInput.Substring(1);
                }
                else if (FormatedDataInput.StartsWith(CultureHelper.GetPositiveSignal(this.Culture)))
                {
                    FormatedDataInput = FormatedDataInput.Substring(1);
                }
            }


            // Case conversion follows the "@U" or "@L" mask prefix, just as for typed keys.
            if (_InputToLower)
                FormatedDataInput = FormatedDataInput.ToLower();
            if (_InputToUpper)
                FormatedDataInput = FormatedDataInput.ToUpper();

            char[] InputKeys = FormatedDataInput.ToCharArray();
            char[] MaskFormated = _MaskFormated.ToCharArray();
            char[] MaskTemplate = _MaskTemplate;

            // key_pos is the index of the next value character; it advances only at input and
            // separator slots, so symbol and escaped slots consume nothing.
            int key_pos = -1;
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInputChar[i] != (char)InputCharType.noInputeChar)
                {
                    char ckey = _MaskInputChar[i];
                    key_pos++;
                    if ((key_pos < InputKeys.Length) && (KeyHelper.IsValidKeyAtPos(ckey, InputKeys[key_pos].ToString(), this.FilterText)))
                    {
                        MaskFormated[i] = InputKeys[key_pos];
                        _MaskInternalType[i] = (char)InternalTypeEnum.inputedChar;
                    }
                }
                else if (_MaskInternalType[i] == (int)InternalTypeEnum.placeholder)
                {
                    key_pos ++;
                    // When the value's character is not this separator, key_pos is stepped back,
                    // so the same character is tried on the next slot.
                    if ((key_pos < InputKeys.Length) && (MaskFormated[i] != InputKeys[key_pos])
                        && (MaskTemplate[i] != InputKeys[key_pos]))
                            key_pos--;

                }

            }

            // A negative value writes the culture's negative sign into every sign slot and applies
            // the negative brushes that are set; otherwise the normal brushes are restored.
            if (Negativo)
            {
                int[] SignalPos = GetSignalPosition();
                foreach (int spos in SignalPos)
                {
                    MaskFormated[spos] = CultureHelper.GetNegativeSignal(this.Culture).ToCharArray()[0];
                }
                if (NegativeBackground != null)
                    this.Background = NegativeBackground;
                if (NegativeForeground != null)
                    this.Foreground = NegativeForeground;
            }
            else
            {
                this.Background = _NormalBackground;
                this.Foreground = _NormalForeground;
            }

            StringBuilder NewMaskFormated = new StringBuilder();
            foreach (char ch in MaskFormated)
                NewMaskFormated.Append(ch);
            this.Text = NewMaskFormated.ToString();
            _LastTextMask = new StringBuilder(this.Text);

            return;
        }

        private void LoadText()
        {
            LoadText(this.Text);
        }

        /// <summary>
        /// Walks left from the anchor to the nearest slot whose type is still empty and returns its
        /// index. It returns null when the walk passes index 0. With "_12.__" and the anchor at 3,
        /// it returns 0.
        /// </summary>
        private int? GetRightNextEmptyPosition()
        {
            int? retPos = _DefaultRightCursorPos;

            while ((_MaskInternalType[(int)retPos] != (char)InputCharType.noInputeChar))
            {
                retPos = retPos - 1;
                if ((retPos < 0) && (retPos.HasValue))
                {
                    retPos = null;
                    break;
                }
            }
            
            return retPos;
        }

        /// <summary>
        /// Indexes of every sign slot, in order; empty when the mask has no 'S'.
        /// </summary>
        private int[] GetSignalPosition()
        {
            List<int> retPos = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == (char)InternalTypeEnum.signal)
                    retPos.Add(i);
            }
            return retPos.ToArray();
        }

        /// <summary>
        /// Indexes of the slots whose mask character is '/'; a multi-character culture date
        /// separator adds one index per character.
        /// </summary>
        private int[] GetDatePlacehoderPosition()
        {
            List<int> retPos = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if ((_MaskInternalType[i] == (char)InputCharType.placeholderChar) &&
                    (_MaskTemplate[i] == '/'))
                    retPos.Add(i);
            }
            return retPos.ToArray();
        }

        /// <summary>
        /// Index of the first slot whose mask character is '.', or null when the mask has no
        /// decimal.
        /// </summary>
        private int? GetDecimalPosition()
        {
            int? retPos = null;
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if ((_MaskInternalType[i] == (char)InputCharType.placeholderChar) &&
                    (_MaskTemplate[i] == '.'))
                {
                    retPos = i;
                    break;
                }
            }
            return retPos;
        }

        /// <summary>
        /// Indexes of the slots whose mask character is ':', in order.
        /// </summary>
        private int[] GetTimePosition()
        {
            List<int> retPos = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if ((_MaskInternalType[i] == (char)InputCharType.placeholderChar) &&
                    (_MaskTemplate[i] == ':'))
                    retPos.Add(i);
            }
            return retPos.ToArray();
        }

        /// <summary>
        /// True for a slot within the input range that is an input slot, whether it is still empty
        /// or already filled.
        /// </summary>
        private Boolean IsValidInputPosition(int atualPosition)
        {
            return ((atualPosition >= _InputFirstPos) && (atualPosition <= _InputLastPos) && 
                (_MaskInternalType[atualPosition] == (char)InputCharType.noInputeChar || _MaskInternalType[atualPosition] == (char)InputCharType.inputedChar));
        }

        /// <summary>
        /// Walks left from the given index to the nearest input slot, filled or empty; it returns
        /// -1 when there is none.
        /// </summary>
        private int PreviusInputPosition(int atualPosition)
        {
            int newPosition = atualPosition;
            while ((_MaskInternalType[newPosition] != (char)InputCharType.noInputeChar) && (_MaskInternalType[newPosition] != (char)InputCharType.inputedChar))
            {
                newPosition--;
                if (newPosition < 0)
                    break;
            }
            return newPosition;
        }

        /// <summary>
        /// Walks right from the given index to the nearest input slot. Any result past the last
        /// input slot becomes one past it. The index passed in must lie inside the mask; the
        /// trailing "*" slot added by CreatePartternMask guarantees there is a slot after the last
        /// input slot.
        /// </summary>
        private int NextInputPosition(int atualPosition)
        {
            int newPosition = atualPosition;
            while ((_MaskInternalType[newPosition] != (char)InputCharType.noInputeChar) && (_MaskInternalType[newPosition] != (char)InputCharType.inputedChar))
            {
                newPosition++;
                if (newPosition > _MaskInternalType.Length -1)
                    break;
            }
            if (newPosition > _InputLastPos)
                newPosition = _InputLastPos + 1;
            return newPosition;
        }

        /// <summary>
        /// Lifts every entered character from StartPos onward, resets those slots to the prompt,
        /// and lays the characters back into consecutive empty input slots starting at StartPos.
        /// When a slot is not an input slot, j-- retries the same character at the next slot.
        /// Example: "1_3" with StartPos 1 becomes "13_".
        /// </summary>
        private void ShiftLeft(int StartPos)
        {
            char[] MaskFormated = this.Text.ToCharArray();
            StringBuilder auxText = new StringBuilder();
            StringBuilder testText = new StringBuilder();

            // Right of the anchor are the decimals, which a shift of the whole part leaves alone.
            int EndPos = (_Rightbehavior && StartPos < _DefaultRightCursorPos) ? _DefaultRightCursorPos : _MaskInternalType.Length;
            for (int i = StartPos; i< EndPos; i++)
            {
                if (_MaskInternalType[i] == (char)InternalTypeEnum.inputedChar)
                {
                    auxText.Append(MaskFormated[i]);
                    MaskFormated[i] = this.PromptCharacter;
                    _MaskInternalType[i] = (char)InputCharType.noInputeChar;
                }
            }
            int pos = StartPos;
            for (int j=0;j<auxText.Length;j++)
            {
                if (_MaskInternalType[pos] == (char)InputCharType.noInputeChar)
                {
                    _MaskInternalType[pos] = (char)InternalTypeEnum.inputedChar;
                    MaskFormated[pos] = auxText[j];
                }
                else
                {
                    j--;
                }
                pos++;
            }

            for (int i = 0; i <MaskFormated.Length; i++)
                testText.Append(MaskFormated[i]);
            this.Text = testText.ToString();
            _LastTextMask = new StringBuilder(this.Text);
        }

        /// <summary>
        /// Drops the last integer digit in right mode. All entered digits left of the anchor are
        /// lifted, the last one is discarded, and the rest are placed rightmost-first into the
        /// nearest empty slot left of the anchor. Example: "_12.__" becomes "__1.__". With a single
        /// digit, auxText.Length is 1, nothing is re-placed, and the integer part empties.
        /// </summary>
        private void ShiftRight()
        {
            char[] MaskFormated = this.Text.ToCharArray();
            StringBuilder auxText = new StringBuilder();
            StringBuilder testText = new StringBuilder();

            for (int i = _InputFirstPos; i < _DefaultRightCursorPos; i++)
            {
                if (_MaskInternalType[i] == (char)InternalTypeEnum.inputedChar)
                {
                    auxText.Append(MaskFormated[i]);
                    MaskFormated[i] = this.PromptCharacter;
                    _MaskInternalType[i] = (char)InputCharType.noInputeChar;
                }
            }
            if (auxText.Length > 1)
            {
                auxText.Remove(auxText.Length - 1, 1);
                foreach (char keychar in auxText.ToString().ToCharArray().Reverse<char>())
                {
                    int pos = (int)GetRightNextEmptyPosition();
                    MaskFormated[pos] = keychar;
                    _MaskInternalType[pos] = (char)InternalTypeEnum.inputedChar;
                }
            }

            
            for (int i = 0; i < MaskFormated.Length; i++)
                testText.Append(MaskFormated[i]);
            this.Text = testText.ToString();
            _LastTextMask = new StringBuilder(this.Text);
        }

        /// <summary>
        /// Resets the entered characters inside the current selection to the prompt and marks their
        /// slots empty; literal characters and everything outside the selection are copied
        /// unchanged.
        /// </summary>
        private void ClearValueToMask()
        {
            char[] maskedChars = this.Text.ToCharArray();
            StringBuilder test = new StringBuilder();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if ((i >= this.SelectionStart) && (i < (this.SelectionStart + this.SelectionLength)))
                {
                    if (_MaskInternalType[i] == (char)InternalTypeEnum.inputedChar)
                    {
                        _MaskInternalType[i] = (char)InputCharType.noInputeChar;
                        test.Append(this.PromptCharacter);
                    }
                    else
                    {
                        test.Append(maskedChars[i]);
                    }
                }
                else
                {
                    test.Append(maskedChars[i]);
                }
            }

            this.Text = test.ToString();
            _LastTextMask = new StringBuilder(this.Text);
        }

        /// <summary>
        /// Appends "*" so the mask always ends with a non-input slot. It also expands
        /// "RIGHTNUMBER(L.R)" into an ordinary mask and sets right mode. If parsing fails, the mask
        /// is left in its RIGHTNUMBER form, which IsValidMask rejects, so the control throws on
        /// load.
        /// </summary>
        private void CreatePartternMask()
        {
            _MaskToApply = this.Mask.ToUpper() + "*";
            _ShiftLeftOnDelete = false;
            _Rightbehavior = false;
            if (_MaskToApply.StartsWith("RIGHTNUMBER("))
            {
                String formatPattern = _MaskToApply.Replace("RIGHTNUMBER(","").Replace(")*","");
                // Exactly one '.' must split the integer and decimal counts; "5.2" is valid, while
                // "5" or "5.2.1" are not.
                string[] parts = formatPattern.Split('.');
                Boolean isvalid = true;

                Boolean leftPrefix = false;
                Boolean leftSiffix = false;

                Boolean rightPrefix = false;
                Boolean rightSiffix = false;
                
                String LeftPattern = "";
                String RightPattern = "";
                int IntLeft = 0;
                int IntRight = 0;





                if (parts.Length != 2)
                    isvalid = false;
                if (isvalid)
                {
                    formatPattern = parts[0];
                    // Up to two leading markers are read from the integer count: '$' requests a
                    // currency symbol and 'S' a sign slot, both placed before the digits.
                    if (formatPattern.StartsWith("$") || formatPattern.StartsWith("S"))
                    {
                        if (formatPattern.StartsWith("$"))
                            leftPrefix = true;
                        else
                            leftSiffix = true;
                        formatPattern = formatPattern.Substring(1);
                    }
                    if (formatPattern.StartsWith("$") || formatPattern.StartsWith("S"))
                    {
                        if (formatPattern.StartsWith("$"))
                            leftPrefix = true;
                        else
                            leftSiffix = true;
                        formatPattern = formatPattern.Substring(1);
                    }
                    if (!int.TryParse(formatPattern, out IntLeft))
                        isvalid = false;
                    if (isvalid)
                    {
                        LeftPattern = "";
                        // Builds the integer digits with a comma before every group of three,
                        // counted from the right. For L = 5, the pattern grows 9, 99, 999, 9,999,
                        // 99,999.
                        for (int i = 0; i < IntLeft; i++)
                        {
                            if (((i % 3) == 0) && (i > 0))
                                LeftPattern = "," + LeftPattern;
                            LeftPattern = "9" + LeftPattern;
                        }
                    }
                }
                if (isvalid)
                {
                    formatPattern = parts[1];
                    // Up to two trailing markers are read from the decimal count: '$' and 'S'
                    // place a currency symbol or sign slot after the digits.
                    if (formatPattern.EndsWith("$") || formatPattern.EndsWith("S"))
                    {
                        if (formatPattern.EndsWith("$"))
                            rightSiffix = true;
                        else
                            rightPrefix = true;
                        formatPattern = formatPattern.Substring(0,formatPattern.Length-1);
                    }
                    if (formatPattern.EndsWith("$") || formatPattern.EndsWith("S"))
                    {
                        if (formatPattern.EndsWith("$"))
                            rightSiffix = true;
                        else
                            rightPrefix = true;
                        formatPattern = formatPattern.Substring(0, formatPattern.Length - 1);
                    }
                    if (!int.TryParse(formatPattern, out IntRight))
                        isvalid = false;
                    if (isvalid)
                    {
                        RightPattern = "";
                        for (int i = 0; i < IntRight; i++)
                        {
                            RightPattern = RightPattern + "9";
                        }
                    }
                }

                // Assembles the pieces. Each marker is followed by "*", which shows as a space.
                // Example: "S5.2" becomes "S*99,999.99*"; "3.2" becomes "999.99*". With a decimal
                // count of 0, no separator is added.
                if (isvalid)
                {
                    _MaskToApply = "";
                    if (leftPrefix && !leftSiffix)
                        _MaskToApply = "$*";
                    else if (!leftPrefix && leftSiffix)
                        _MaskToApply = "S*";
                    else if (leftPrefix && leftSiffix)
                        _MaskToApply = "$*S*";

                    _MaskToApply = _MaskToApply + LeftPattern;
                    if (RightPattern.Length > 0)
                        _MaskToApply = _MaskToApply + "." + RightPattern;

                    

                    if (!(rightPrefix || rightSiffix))
                        _MaskToApply = _MaskToApply + "*";

                    if (rightSiffix && ! rightPrefix)
                        _MaskToApply = _MaskToApply + "*$*";
                    else if (!rightSiffix && rightPrefix)
                        _MaskToApply = _MaskToApply + "*S*";
                    else if (rightPrefix && rightSiffix)
                        _MaskToApply = _MaskToApply + "*S*$*";

                    
                    

                    _Rightbehavior = true;
                }
            }
        }

        private bool IsValidMask()
        {
            string strMaskTemp = this._MaskToApply.ToUpper();
            if (strMaskTemp.StartsWith("@"))
            {
                strMaskTemp = strMaskTemp.Substring(1);
                if (!strMaskTemp.StartsWith("U"))
                    if (!strMaskTemp.StartsWith("L"))
                        return false;
                strMaskTemp = strMaskTemp.Substring(1);
            }
            char[] arrMaskTemp = strMaskTemp.ToUpper().ToCharArray();
            bool valid = true;
            Boolean bEscape = false;
            foreach (char Charmask in arrMaskTemp)
            {
                if (bEscape)
                {
                    bEscape = false;
                    continue;
                }
                if (Charmask == _EscapeChar)
                {
                    bEscape = true;
                    continue;
                }
                if ((_ValidChar.IndexOf(Charmask) < 0) &&
                    (_SymbolChar.IndexOf(Charmask) < 0) &&
                    (_DelimitChar.IndexOf(Charmask) < 0))
                {
                    if (!_ValidSignalChar.Equals(Charmask))
                    {
                        valid = false;
                        break;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Expands the mask into the displayed template and three parallel arrays of equal length.
        /// Each mask character yields one or more slots, since culture separators and symbols may
        /// be several characters. It also records the first and last input slots and whether slots
        /// are uniform.
        /// </summary>
        private void InitTextMask()
        {
            _InputToLower = false;
            _InputToUpper = false;
            _HasDecimalMask = false;
            _HasDateSepMask = false;
            _HasTimeSepMask = false;
            _ShowSignal = false;

            _InputFirstPos = -1;
            _InputLastPos = -1;

            _ShiftLeftOnDelete = false;


            // The "@U" or "@L" prefix only sets case conversion and takes no slot.
            string strMaskTemp = this._MaskToApply.ToUpper();
            if (strMaskTemp.StartsWith("@"))
            {
                strMaskTemp = strMaskTemp.Substring(1);
                if (strMaskTemp.StartsWith("U"))
                    _InputToUpper = true;
                else if (strMaskTemp.StartsWith("L"))
                    _InputToLower = true;
                strMaskTemp = strMaskTemp.Substring(1);
            }
            char[] arrMaskTemp = strMaskTemp.ToUpper().ToCharArray();

            string MaskFormated = "";
            Boolean bEscape = false;
            List<char> arrMaskType = new List<char>();
            List<char> maskKeysValidChar = new List<char>();
            List<char> maskOriginalChar = new List<char>();

            foreach (char Charmask in arrMaskTemp)
            {
                if (bEscape)
                {
                    bEscape = false;
                    MaskFormated += Charmask;
                    arrMaskType.Add((char)InputCharType.escapedChar);
                    maskKeysValidChar.Add('\0');
                    maskOriginalChar.Add('\0');
                    continue;
                }
                if (Charmask == _EscapeChar)
                {
                    bEscape = true;
                    continue;
                }
                // An input character shows the prompt; its mask character is kept as the key class
                // that TextChanged and LoadText check against.
                if (_ValidChar.IndexOf(Charmask) >= 0)
                {
                    MaskFormated += this.PromptCharacter;
                    arrMaskType.Add((char)InputCharType.noInputeChar);
                    maskKeysValidChar.Add(Charmask);
                    maskOriginalChar.Add(Charmask);
                }
                else if (_ValidSignalChar.Equals(Charmask))
                {
                    // A sign slot initially shows the first character of the culture's positive
                    // sign.
                    MaskFormated += CultureHelper.GetPositiveSignal(this.Culture).Substring(0, 1);
                    arrMaskType.Add((char)InputCharType.signalChar);
                    maskKeysValidChar.Add('\0');
                    maskOriginalChar.Add((char)InputCharType.signalChar);
                    _ShowSignal = true;
                }
                else if (_DelimitChar.IndexOf(Charmask) >= 0)
                {
                    // Separator slots show the culture's date, time or decimal separator, but keep
                    // the neutral mask character in _MaskTemplate, where UnMaskText and the
                    // position lookups find it.
                    string placeholder = "";
                    if (Charmask == '/')
                    {
                        placeholder = CultureHelper.GetDateplaceholder(Culture);
                        _HasDateSepMask = true;
                    }
                    else if (Charmask == ':')
                    {
                        placeholder = CultureHelper.GetTimeplaceholder(Culture);
                        _HasTimeSepMask = true;
                    }
                    else if (Charmask == '.')
                    {
                        placeholder = CultureHelper.GetDecimalplaceholder(Culture);
                        _HasDecimalMask = true;
                    }
                    else
                        placeholder = Charmask.ToString();

                    MaskFormated += placeholder;
                    for (int i=0;i<placeholder.Length;i++)
                    {
                        arrMaskType.Add((char)InputCharType.placeholderChar);
                        maskKeysValidChar.Add('\0');
                        maskOriginalChar.Add(Charmask);
                    }
                    
                }
                else if (_SymbolChar.IndexOf(Charmask) >= 0)
                {
                    // Symbols are displayed through the culture where one applies; '*' becomes a
                    // space and ',' becomes the culture's thousands separator.
                    string currentChar = "";
                    if (Charmask == '%')
                        currentChar = CultureHelper.GetPercentSymbol(Culture);
                    else if (Charmask == '$')
                        currentChar = CultureHelper.GetCurrencySymbol(Culture);
                    else if (Charmask == '*')
                        currentChar = " ";
                    else if (Charmask == ',')
                        currentChar = CultureHelper.GetThousandsplaceholder(Culture);
                    else
                        currentChar = Charmask.ToString();

                    MaskFormated += currentChar;
                    for (int i = 0; i < currentChar.Length; i++)
                    {
                        arrMaskType.Add((char)InputCharType.symbolChar);
                        maskKeysValidChar.Add('\0');
                        maskOriginalChar.Add(Charmask);
                    }
                }
            }

            // The first and last input slots bound caret movement; both stay -1 when the mask has
            // no input characters.
            int pos_Control = -1;
            foreach (char type in arrMaskType)
            {
                pos_Control++;
                if (type == (char)InputCharType.noInputeChar)
                {
                    if (_InputFirstPos == -1)
                        _InputFirstPos = pos_Control;
                    _InputLastPos = pos_Control;
                }
            }

            // Compares the key classes of all input slots; when they all match (for example a mask
            // of only 9s and literals), deleting closes gaps through ShiftLeft.
            char CharCompare = '\0';
            Boolean AllSameInputKeyForShift = true;
            foreach (char key in maskKeysValidChar)
            {
                if (key != '\0')
                {
                    if (CharCompare == '\0')
                        CharCompare = key;
                    else if (CharCompare != key)
                    {
                        AllSameInputKeyForShift = false;
                        break;
                    }
                }
            }
            if (AllSameInputKeyForShift && CharCompare != '\0')
            {
                _ShiftLeftOnDelete = true;
            }


            this._MaskFormated = MaskFormated;
            this._MaskInternalType = arrMaskType.ToArray();
            this._MaskInputChar = maskKeysValidChar.ToArray();
            this._MaskTemplate = maskOriginalChar.ToArray();

            // The TextBox may never grow beyond the template, apart from the single extra
            // character that OnKeyDown allows per key.
            this.MaxLength = _MaskFormated.Length;
        }
        /// <summary>
        /// Reads the value back out of the displayed text. Entered characters are copied, and
        /// separators become their neutral mask character, or the displayed culture character when
        /// PreserveTextCulture is set. Empty slots and symbols are dropped, and a negative sign
        /// becomes a leading '-'. Example: with mask 99.99, "_5.2_" yields "5.2".
        /// </summary>
        private string UnMaskText()
        {
            char[] FormatedChar = ((string)this.GetValue(TextProperty)).ToCharArray();
            StringBuilder UnFormatedText = new StringBuilder();
            bool bNegativeSignal = false;
            bool bHasNumber = false;
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == (char)InternalTypeEnum.placeholder)
                {
                    if (PreserveTextCulture)
                        UnFormatedText.Append(FormatedChar[i]);
                    else
                        UnFormatedText.Append(this._MaskTemplate[i]);
                }
                else if (_MaskInternalType[i] == (char)InternalTypeEnum.inputedChar)
                {
                    UnFormatedText.Append(FormatedChar[i]);
                    bHasNumber = true;
                }
                else if (_MaskInternalType[i] == (char)InternalTypeEnum.signal)
                {
                    if (FormatedChar[i].Equals(CultureHelper.GetNegativeSignal(Culture).ToCharArray()[0]) && (!bNegativeSignal))
                    {
                        UnFormatedText.Insert(0, '-');
                        bNegativeSignal = true;
                    }
                }
            }
            // With no entered character the result is empty, even if separators were appended.
            if (!bHasNumber)
                UnFormatedText.Remove(0, UnFormatedText.Length);
            else
            {
                // A value that starts at the decimal separator gets a leading zero, after the '-'
                // when negative, so "-.5" becomes "-0.5".
                if (bNegativeSignal)
                {
                    if (UnFormatedText[1] == '.')
                        UnFormatedText.Insert(1, '0');
                }
                else
                {
                    if (UnFormatedText[0] == '.')
                        UnFormatedText.Insert(0, '0');
                }
            }

            return UnFormatedText.ToString();

        }


    }


}
