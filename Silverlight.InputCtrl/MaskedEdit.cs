/*
 * Implements a Silverlight TextBox that holds its text in the shape of an input mask. Fixed
 * literals and separators stay in place, and typed characters land only in input slots.
 * ResolvePartternMask expands Mask into a plain pattern, and InitTextMask turns that pattern into
 * a display template plus three parallel per-cell arrays. LoadText fills those arrays from a
 * value, and UnMaskText reads them back out. Typing runs through OnKeyDown, which lets one
 * character reach the base TextBox by raising MaxLength, and then MaskEdit_TextChanged, which
 * pulls that character back out and writes it into the slot at _CursorPosition. Focus and layout
 * handlers reload text set from outside, and _LastTextMask holds the last accepted text that edits
 * fall back to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Globalization;

namespace Silverlight.InputCtrl
{
    /// <summary>
    /// At rest Text is as long as _MaskFormated, and each index of Text lines up with the same
    /// index in _MaskInternalType, _MaskInputChar and _MaskTemplate, so all slot logic works by
    /// position. Nothing is set up until the Loaded event, and the handlers that drive editing are
    /// attached only in MaskEdit_Loaded and Reload.
    /// </summary>
    public class MaskedEdit : TextBox
    {
        /// <summary>
        /// Mask characters that create an input slot. Each slot keeps its character in
        /// _MaskInputChar, and KeyHelper.IsValidKeyAtPos tests typed and loaded characters against
        /// it. Any other unescaped character makes a user mask fail IsValidUserMask.
        /// </summary>
        private const string _ValidChar="9ACZ#X";
        /// <summary>
        /// A backslash makes the following mask character an escaped literal cell: it is shown as
        /// written and takes no input.
        /// </summary>
        private const char _EscapeChar='\\';
        /// <summary>
        /// Case modifiers read after a leading '@' and inside R{...}(...): index 0 turns input to
        /// upper case and index 1 to lower case.
        /// </summary>
        private const string _ValidModifyChar = "UL";
        /// <summary>
        /// Sign cell in number masks. It shows the first character of the display culture's
        /// positive sign until a sign key changes it.
        /// </summary>
        private const char _ValidSignalChar='S';
        /// <summary>
        /// AM/PM cell in time masks. It expands to the display culture's AM designator, with one
        /// signal cell per character.
        /// </summary>
        private const char _ValidAMPMChar='T';
        /// <summary>
        /// Characters InitTextMask maps to culture symbols. '/', ':' and '.' become separators that
        /// the caret can jump past with a key. '$', '%' and ',' become fixed literals, and '*'
        /// becomes a fixed literal space.
        /// </summary>
        private const string _SpecialChar=@"$*%,/:.";

        /// <summary>
        /// Markers stored per display cell in _MaskInternalType. An input slot is _TypeEmpty until
        /// it holds a character and _TypeText after that. The other markers never change after
        /// InitTextMask, and the caret and shift code skips them.
        /// </summary>
        private const char _TypeEmpty = '\0';
        private const char _TypeSeparator = '\u0001';
        private const char _TypeEscaped = '\u0002';
        private const char _TypeText = '\u0003';
        private const char _TypeSignal = '\u0004';
        private const char _TypeLiteral = '\u0005';
        /// <summary>
        /// Stored in _MaskInputChar for cells that take no input, so OnKeyDown refuses typing when
        /// the caret rests on such a cell.
        /// </summary>
        private const char _NoInputChar = '\0';

        /// <summary>
        /// Kind of mask that ResolvePartternMask recognised. It selects the value formatting and
        /// the slot-filling strategy in LoadText. None means Mask is taken as a user mask of slot
        /// characters.
        /// </summary>
        private enum InputDataType
        {
            None=0,
            Repeater=1,
            Number=2,
            DateY2=3,
            DateY4=4,
            TimeHM=5,
            TimeHMS=6
        }

        /// <summary>
        /// Snapshot of text and selection, taken in OnKeyDown when a key is typed over a selection.
        /// MaskEdit_TextChanged restores it, clears the selected slots, and then applies the key.
        /// </summary>
        private class TextPreview
        {
            public int SelectionStart { get; set; }
            public int SelectionLength { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// Culture for symbols shown in the field: separators, signs, currency, percent and AM/PM.
        /// It is replaced in MaskEdit_Loaded when CultureInput is set.
        /// </summary>
        private CultureInfo _CultureInfoDisplay = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Culture for parsing values passed to LoadText and for the separators UnMaskText writes.
        /// It is replaced from CultureLoad at load.
        /// </summary>
        private CultureInfo _CultureInfoLoad = Thread.CurrentThread.CurrentCulture;
        private InputDataType _DataType;
        private bool _InputToUpper;
        private bool _InputToLower;
        /// <summary>
        /// Set when the mask has a sign cell or an AM/PM cell. They decide which keys OnKeyDown
        /// treats as special and what GetSignalPosition and GetAMPMPosition return.
        /// </summary>
        private bool _ShowSignal;
        private bool _ShowAMPM;
        /// <summary>
        /// Brushes in place at load, put back when the value turns positive after
        /// NegativeBackground or NegativeForeground was applied.
        /// </summary>
        private Brush _NormalBackground;
        private Brush _NormalForeground;
        /// <summary>
        /// Last text accepted as valid. Rejected edits restore Text from it. The focus and layout
        /// handlers compare its unmasked form with that of Text to notice text set from outside.
        /// </summary>
        private StringBuilder _LastTextMask = null;
        /// <summary>
        /// Caret index as this control tracks it, which is where the next typed key applies.
        /// Handlers pull it toward the range _InputFirstPos to _InputLastPos + 1.
        /// </summary>
        private int _CursorPosition = -1;
        /// <summary>
        /// Per display cell: the kind of cell, as one of the _Type markers. Input slots switch
        /// between empty and text, and every other entry stays fixed.
        /// </summary>
        private Char[] _MaskInternalType;
        /// <summary>
        /// Per display cell: the slot's mask character, or _NoInputChar for cells that take no
        /// input. The ReplaceEmpty handling reads '9' and 'X' from here.
        /// </summary>
        private Char[] _MaskInputChar;
        /// <summary>
        /// Per display cell: the mask character that produced it. It is used to tell '/', '.' and
        /// ':' apart among cells of type _TypeSeparator.
        /// </summary>
        private Char[] _MaskTemplate;
        /// <summary>
        /// The blank display text: prompts in slots and culture symbols elsewhere. Its length is
        /// the length Text keeps between keystrokes.
        /// </summary>
        private string _MaskFormated = "";
        /// <summary>
        /// Mask after ResolvePartternMask has expanded any named pattern, for example LONGDATE to
        /// "99/99/9999*".
        /// </summary>
        private string _MaskToApply = "";
        /// <summary>
        /// Index of the first and last input slot, or -1 when the mask has none. Caret positions
        /// run up to _InputLastPos + 1, one past the last slot.
        /// </summary>
        private int _InputFirstPos = -1;
        private int _InputLastPos = -1;
        /// <summary>
        /// Set in InitTextMask when the mask contains a decimal, date or time separator. Each one
        /// enables the matching separator key in OnKeyDown.
        /// </summary>
        private bool _HasDecimalMask = false;
        private bool _HasDateSepMask = false;
        private bool _HasTimeSepMask = false;
        /// <summary>
        /// Per-key flags set in OnKeyDown. _keyPreviewValid means the key was let through to the
        /// TextBox. _keyPreviewUnknown means it is a sign, AM/PM or separator key that
        /// MaskEdit_TextChanged must interpret instead of putting it in a slot.
        /// </summary>
        private bool _keyPreviewValid = false;
        private bool _keyPreviewUnknown = false;
        /// <summary>
        /// True when every input slot shares one mask character. Text can then close up over a
        /// deleted character by shifting left without landing under a different slot rule.
        /// </summary>
        private bool _ShiftLeftOnDelete = false;
        private TextPreview _SavedPreview;
        /// <summary>
        /// True while the field lacks focus, which is also its starting value. MaskEdit_TextChanged
        /// and MaskEdit_SelectionChanged do nothing in this state.
        /// </summary>
        private bool _IsLostFocus = true;
        /// <summary>
        /// Calculator-style entry for RIGHTNUMBER masks. Digits enter just left of
        /// _DefaultRightCursorPos and push the earlier digits one slot left.
        /// </summary>
        private bool _Rightbehavior = false;
        /// <summary>
        /// Caret index where right-aligned digits enter. It is the decimal separator, or
        /// _InputLastPos + 1 when there is no decimal part or FixedCursorRightPosition is set.
        /// </summary>
        private int _DefaultRightCursorPos = 0;
        /// <summary>
        /// Set at the end of MaskEdit_Loaded and cleared during Reload. While it is false,
        /// OnKeyDown drops keys and MaskEdit_TextChanged returns at once.
        /// </summary>
        private bool _Loaded = false;
        /// <summary>
        /// Set by any key press and cleared on lost focus. It lets MaskEdit_SelectionChanged keep a
        /// keyboard-made selection in right-aligned mode instead of snapping the caret.
        /// </summary>
        private bool _IsFirstPress = false;
        /// <summary>
        /// One-shot flag. The next MaskEdit_TextChanged call clears it and returns without work, so
        /// a programmatic reload is not read as typing.
        /// </summary>
        private bool _NotChanged = false;

        /// <summary>
        /// Mask text, compared in upper case. It accepts SHORTDATE, LONGDATE, SHORTTIME, LONGTIME,
        /// their AMPM forms, RIGHTNUMBER(...), LEFTNUMBER(...) or R{c}(n). Anything else is taken
        /// as a user mask of slot characters. It is resolved when the control loads.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(MaskedEdit), new PropertyMetadata(""));
        public string Mask
        {
            get
            {
                return (string)GetValue(MaskProperty);
            }
            set
            {
                SetValue(MaskProperty, value);

                // In the designer the expanded mask itself is shown as Text, so the layout can be
                // judged without running.
                if (Common.IsInDesignMode)
                {
                    ResolvePartternMask();
                    SetValue(TextBox.TextProperty, _MaskToApply);
                }
            }
        }

        /// <summary>
        /// Character shown in empty slots; '_' by default.
        /// </summary>
        public static readonly DependencyProperty PromptCharacterProperty = DependencyProperty.Register("PromptCharacter", typeof(char), typeof(MaskedEdit), new PropertyMetadata('_'));
        public string PromptCharacter
        {
            get
            {
                // A stored '\0' reads back as an empty string.
                char prompt=(char)GetValue(PromptCharacterProperty);
                if (prompt.Equals('\0'))
                {
                    return "";
                }
                else
                {
                    return prompt.ToString();
                }
            }
            set
            {
                // Only the first character is stored, and an empty string stores '0'.
                char[] promptarray=value.ToCharArray();
                if (string.IsNullOrEmpty(value))
                {
                    promptarray=new char[] { '0' };
                }
                SetValue(PromptCharacterProperty, promptarray[0]);
                
            }
        }

        /// <summary>
        /// Culture name for displayed symbols. The change callback only checks that CultureInfo
        /// accepts the name. The culture itself is built in MaskEdit_Loaded.
        /// </summary>
        public static readonly DependencyProperty CultureInputProperty = DependencyProperty.Register("CultureInput", typeof(string), typeof(MaskedEdit), new PropertyMetadata("", new PropertyChangedCallback(CultureInputPropertyCallBack)));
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
        /// Culture name for parsing loaded values and for the separators in unmasked text. It is
        /// checked by its callback and applied in MaskEdit_Loaded.
        /// </summary>
        public static readonly DependencyProperty CultureLoadProperty = DependencyProperty.Register("CultureLoad", typeof(string), typeof(MaskedEdit), new PropertyMetadata("", new PropertyChangedCallback(CultureLoadPropertyCallBack)));
        public string CultureLoad
        {
            get
            {
                return (string)GetValue(CultureLoadProperty);
            }
            set
            {
                SetValue(CultureLoadProperty, value);
            }
        }

        /// <summary>
        /// Passed to KeyHelper.IsValidKeyAtPos with every typed or loaded character, alongside the
        /// slot's mask character.
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(MaskedEdit), new PropertyMetadata(""));
        public string FilterText
        {
            get
            {
                return (string)GetValue(FilterTextProperty);
            }
            set
            {
                SetValue(FilterTextProperty, value);
            }
        }

        /// <summary>
        /// Brush applied when the number turns negative. A null brush leaves the current one in
        /// place.
        /// </summary>
        public static readonly DependencyProperty NegativeBackgroundProperty = DependencyProperty.Register("NegativeBackground", typeof(Brush), typeof(MaskedEdit), new PropertyMetadata(null));
        public Brush NegativeBackground
        {
            get
            {
                return (Brush)GetValue(NegativeBackgroundProperty);
            }
            set
            {
                SetValue(NegativeBackgroundProperty, value);
            }
        }

        public static readonly DependencyProperty NegativeForegroundProperty = DependencyProperty.Register("NegativeForeground", typeof(Brush), typeof(MaskedEdit), new PropertyMetadata(null));
        public Brush NegativeForeground
        {
            get
            {
                return (Brush)GetValue(NegativeForegroundProperty);
            }
            set
            {
                SetValue(NegativeForegroundProperty, value);
            }
        }

        /// <summary>
        /// When true, UnMaskText keeps the display culture's separators and negative sign. When
        /// false, it converts them to the load culture's.
        /// </summary>
        public static readonly DependencyProperty UnMaskPreserveDisplayCultureProperty = DependencyProperty.Register("UnMaskPreserveDisplayCulture", typeof(bool), typeof(MaskedEdit), new PropertyMetadata(false));
        public bool UnMaskPreserveDisplayCulture
        {
            get
            {
                return (bool)GetValue(UnMaskPreserveDisplayCultureProperty);
            }
            set
            {
                SetValue(UnMaskPreserveDisplayCultureProperty, value);
            }
        }
        
        /// <summary>
        /// Unmasked form of the current Text, computed again on every read.
        /// </summary>
        public string TextUnMasked
        {
            get
            {
                return UnMaskText();
            }
        }

        /// <summary>
        /// When true, the field shows its unmasked text while it lacks focus, and
        /// MaskedEdit_GotFocus loads it back into the mask.
        /// </summary>
        public static readonly DependencyProperty UnMaskedAtLostfocusProperty = DependencyProperty.Register("UnMaskedAtLostfocus", typeof(bool), typeof(MaskedEdit), new PropertyMetadata(false));
        public bool UnMaskedAtLostfocus
        {
            get
            {
                return (bool)GetValue(UnMaskedAtLostfocusProperty);
            }
            set
            {
                SetValue(UnMaskedAtLostfocusProperty, value);
            }
        }

        /// <summary>
        /// In right-aligned number masks, keeps the caret after the last slot and turns off the
        /// decimal, date and time separator jumps.
        /// </summary>
        public static readonly DependencyProperty FixedCursorRightPositionProperty = DependencyProperty.Register("FixedCursorRightPosition", typeof(bool), typeof(MaskedEdit), new PropertyMetadata(false));
        public bool FixedCursorRightPosition
        {
            get
            {
                return (bool)GetValue(FixedCursorRightPositionProperty);
            }
            set
            {
                SetValue(FixedCursorRightPositionProperty, value);
            }
        }

        /// <summary>
        /// Filler for empty 'X' slots. It is written into them on lost focus when some slot holds
        /// text, and UnMaskText emits it for each empty 'X' slot. It is stored and read the same
        /// way as PromptCharacter.
        /// </summary>
        public static readonly DependencyProperty ReplaceEmptyTextProperty = DependencyProperty.Register("ReplaceEmptyText", typeof(char), typeof(MaskedEdit), new PropertyMetadata('\0'));
        public string ReplaceEmptyText
        {
            get
            {
                char rtext = (char)GetValue(ReplaceEmptyTextProperty);
                if (rtext.Equals('\0'))
                {
                    return "";
                }
                else
                {
                    return rtext.ToString();
                }
            }
            set
            {
                char[] rtextarray = value.ToCharArray();
                if (string.IsNullOrEmpty(value))
                {
                    rtextarray = new char[] { '0' };
                }
                SetValue(ReplaceEmptyTextProperty, rtextarray[0]);
            }
        }

        /// <summary>
        /// Filler for empty '9' slots, used on lost focus and in UnMaskText in the same way as
        /// ReplaceEmptyText.
        /// </summary>
        public static readonly DependencyProperty ReplaceEmptyNumericProperty = DependencyProperty.Register("ReplaceEmptyNumeric", typeof(char), typeof(MaskedEdit), new PropertyMetadata('\0'));
        public string ReplaceEmptyNumeric
        {
            get
            {
                char rtext = (char)GetValue(ReplaceEmptyNumericProperty);
                if (rtext.Equals('\0'))
                {
                    return "";
                }
                else
                {
                    return rtext.ToString();
                }
            }
            set
            {
                char[] rtextarray = value.ToCharArray();
                if (string.IsNullOrEmpty(value))
                {
                    rtextarray = new char[] { '0' };
                }
                SetValue(ReplaceEmptyNumericProperty, rtextarray[0]);
            }
        }

        /// <summary>
        /// Only hooks Loaded; all mask state is built in MaskEdit_Loaded.
        /// </summary>
        public MaskedEdit()
        {
            this.Loaded += new RoutedEventHandler(MaskEdit_Loaded);
        }

        /// <summary>
        /// Second half of typing. By the time this runs, the TextBox has inserted one character at
        /// _CursorPosition because OnKeyDown raised MaxLength by one. The method reads that
        /// character back and classifies it as a sign, AM/PM or separator key, a valid slot
        /// character, or an invalid one. It then rebuilds Text from _LastTextMask accordingly and
        /// finally resets MaxLength.
        /// </summary>
        private void MaskEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Swallow the change caused by a programmatic reload.
            if (_NotChanged)
            {
                _NotChanged = false;
                return;
            }

            // In the designer the field keeps showing the expanded mask, and any other text is
            // replaced by it.
            if (Common.IsInDesignMode)
            {
                ResolvePartternMask();
                if (_MaskToApply == Text)
                {
                    return;
                }
                else
                {
                    Text = _MaskToApply;
                }
            }

            // Ignore changes before load and while unfocused, including the masked and unmasked
            // swaps made in MaskedEdit_LostFocus.
            if (!(_Loaded && !_IsLostFocus))
            {
                return;
            }

            // No key was let through, or the text did not change: only take back the extra
            // MaxLength allowance.
            if (_LastTextMask.ToString() == Text || !_keyPreviewValid)
            {
                if (MaxLength != _MaskFormated.Length)
                {
                    MaxLength = _MaskFormated.Length;
                }
                return;
            }

            // newCharMask is the mask character of the slot the key will go into. key is the
            // character the TextBox inserted at the caret.
            char newCharMask = '\0';
            string key = "";
            int rightnopoint = _DefaultRightCursorPos;

            // In right-aligned entry the key fills the nearest empty slot left of the entry caret,
            // so that slot's rule is the one checked.
            if (_Rightbehavior && FixedCursorRightPosition)
            {
                int? rightpos = GetRightNextEmptyPosition();
                if (rightpos.HasValue)
                {
                    newCharMask = _MaskInputChar[rightpos.Value];
                }
                key = Text.Substring(_CursorPosition, 1);
            }
            else if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
            {
                int? rightpos = GetRightNextEmptyPosition();
                if (rightpos.HasValue)
                {
                    newCharMask = _MaskInputChar[rightpos.Value];
                }
                key = Text.Substring(_CursorPosition, 1);
            }
            else
            {
                // Left entry: the key overwrites the slot at the caret, so that slot's rule
                // applies.
                newCharMask = _MaskInputChar[_CursorPosition];
                key = Text.Substring(_CursorPosition, 1);
            }

            // Case conversion happens before any check, so an '@U' mask accepts a lower-case key
            // that an upper-case-only slot rule would otherwise reject.
            if(_InputToLower)
            {
                key = key.ToLower();
            }
            else if (_InputToUpper)
            {
                key = key.ToUpper();
            }

            // The key replaced a selection. Put back the text and selection from before the key,
            // clear the selected slots to prompts, and close the gap if shifting is on. Then
            // re-insert the key at the caret, so Text again holds one extra character, as the
            // paths below expect.
            if (_SavedPreview != null)
            {
                Text = _SavedPreview.Text;
                Select(_SavedPreview.SelectionStart, _SavedPreview.SelectionLength);
                base.SelectionStart = _SavedPreview.SelectionStart;
                _SavedPreview = null;
                ClearValueToMask();
                Select(_CursorPosition, 0);
                if (_ShiftLeftOnDelete)
                {
                    ShiftLeft(_CursorPosition);
                    Select(_CursorPosition, 0);
                }
                string text = Text.Substring(0, _CursorPosition);
                text += key;
                text += Text.Substring(_CursorPosition);
                Text = text;
                Select(_CursorPosition, 0);
            }

            //text is invalid but i can modify to valid
            if (_keyPreviewUnknown)
            {
                // The inserted character is tested against the display culture's symbols. The
                // first matching branch wins, and every branch starts again from _LastTextMask, so
                // the inserted character itself is discarded.
                bool isNegativepoint = KeyHelper.IsNegativeSignal(key, _CultureInfoDisplay);
                bool isPositivepoint = KeyHelper.IsPositiveSignal(key, _CultureInfoDisplay);

                bool isDecimalPlaceholder = KeyHelper.IsDecimalPlacehoder(key, _CultureInfoDisplay);
                bool isDateplaceholder = KeyHelper.IsDatePlaceholder(key, _CultureInfoDisplay);
                bool isTimeplaceholder = KeyHelper.IsTimePlaceholder(key, _CultureInfoDisplay);

                bool isAMpoint = KeyHelper.IsAMSignal(key, _CultureInfoDisplay);
                bool isPMpoint = KeyHelper.IsPMSignal(key, _CultureInfoDisplay);

                bool modified = false;

                // Sign key: recolour the field for a negative or positive value, then write the
                // sign into every sign cell.
                if (isPositivepoint || isNegativepoint)
                {
                    modified = true;
                    if (isNegativepoint)
                    {
                        if (NegativeBackground != null)
                        {
                            this.Background = NegativeBackground;
                        }
                        if (NegativeForeground != null)
                        {
                            this.Foreground = NegativeForeground;
                        }
                    }
                    else if(isPositivepoint)
                    {
                        this.Background = _NormalBackground;
                        this.Foreground = _NormalForeground;
                    }
                    // Start from the accepted text, dropping the inserted character.
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                    char[] txt = Text.ToCharArray();
                    int[] txtpos = GetSignalPosition();
                    foreach (int poss in txtpos)
                    {
                        if (isNegativepoint)
                        {
                            // Only the first character of the culture's sign string fits in a sign
                            // cell.
                            txt[poss] = CultureHelper.GetNegativeSignal(_CultureInfoDisplay).ToCharArray()[0];
                        }
                        else if (isPositivepoint)
                        {
                            txt[poss] = CultureHelper.GetPositiveSignal(_CultureInfoDisplay).ToCharArray()[0];
                        }
                    }
                    StringBuilder b = new StringBuilder();
                    foreach (char c in txt)
                    {
                        b.Append(c);
                    }
                    Text = b.ToString();
                }
                else if (isAMpoint || isPMpoint)
                {
                    // AM/PM key: only the first cell of the designator is replaced. With
                    // designators such as "AM" and "PM", the first cell flips between 'A' and 'P'
                    // and the 'M' cell stays as it is.
                    modified = true;
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                    char[] txt = Text.ToCharArray();
                    int? txtpos = GetAMPMPosition();
                    if (txtpos.HasValue)
                    {
                        string signal="";
                        if (isAMpoint)
                        {
                            signal = CultureHelper.GetAMplaceholder(_CultureInfoDisplay).Substring(0,1);
                        }
                        else
                        {
                            signal = CultureHelper.GetPMplaceholder(_CultureInfoDisplay).Substring(0,1);
                        }
                        txt[txtpos.Value] = signal.ToCharArray()[0];
                    }
                    StringBuilder b = new StringBuilder();
                    foreach (char c in txt)
                    {
                        b.Append(c);
                    }
                    Text = b.ToString();
                }
                else if (isDecimalPlaceholder && !FixedCursorRightPosition)
                {
                    // Decimal key: jump to the first slot after the decimal separator. In
                    // right-aligned entry this happens only from the entry caret, moving input
                    // from integer to decimal digits.
                    modified = true;
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                    int? decimalposition = GetDecimalPosition();
                    int tmpPos = decimalposition.Value;
                    if (_Rightbehavior)
                    {
                        if (_CursorPosition == _DefaultRightCursorPos)
                        {
                            tmpPos = NextInputPosition(tmpPos);
                        }
                    }
                    else
                    {
                        tmpPos = NextInputPosition(tmpPos);
                    }
                    Select(tmpPos, 0);
                    _CursorPosition = tmpPos;
                }
                else if (isDateplaceholder && !FixedCursorRightPosition)
                {
                    // Date separator key: move to the first slot after the next '/' cell right of
                    // the caret, wrapping to the first slot when none is left. For "12/__/__" with
                    // the caret at 1, the '/' cells are at 2 and 5, so the caret goes to
                    // NextInputPosition(2) = 3.
                    modified = true;
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                    int[] datepostions = GetDatePlacehoderPosition();
                    int tmpPos = -1;
                    foreach (int i in datepostions)
                    {
                        if (i > _CursorPosition)
                        {
                            tmpPos = NextInputPosition(i);
                            break;
                        }
                    }
                    if (tmpPos == -1 && datepostions.Length>0)
                    {
                        tmpPos = NextInputPosition(0);
                    }
                    if (tmpPos != -1)
                    {
                        Select(tmpPos, 0);
                        _CursorPosition = tmpPos;
                    }
                }
                else if (isTimeplaceholder && !FixedCursorRightPosition)
                {
                    // Time separator key: the same jump as the date case, using ':' cells.
                    modified = true;
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                    int[] datepostions = GetTimePosition();
                    int tmpPos = -1;
                    foreach (int i in datepostions)
                    {
                        if (i > _CursorPosition)
                        {
                            tmpPos = NextInputPosition(i);
                            break;
                        }
                    }
                    if (tmpPos == -1 && datepostions.Length > 0)
                    {
                        tmpPos = NextInputPosition(0);
                    }
                    if (tmpPos != -1)
                    {
                        Select(tmpPos, 0);
                        _CursorPosition = tmpPos;
                    }
                }

                // An unmatched special key is dropped. A matched one becomes the new accepted
                // text.
                if (!modified)
                {
                    Text = _LastTextMask.ToString();
                    Select(_CursorPosition, 0);
                }
                else
                {
                    _LastTextMask = new StringBuilder(Text);
                    Select(_CursorPosition, 0);
                }
            }
            //text is invalid regex, restore and drop
            else if(!KeyHelper.IsValidKeyAtPos(newCharMask, key, FilterText))
            {
                // The slot rejects the key: restore the accepted text and leave the caret where it
                // was.
                Text = _LastTextMask.ToString();
                Select(_CursorPosition, 0);
            }
            //text is valid regex
            else
            {
                // Calculator entry: slide the digits before the entry caret one slot left and put
                // the key in the slot just before the caret. For "__,123.__" with the entry caret
                // at 6, typing 4 finds empty slot 1 and shifts to "_1,23_.__". It then writes 4 at
                // 5, giving "_1,234.__".
                if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                {
                    Text = _LastTextMask.ToString();
                    rightnopoint = GetRightNextEmptyPosition().Value;
                    ShiftLeftContent(rightnopoint);
                    _MaskInternalType[_DefaultRightCursorPos - 1] = _TypeText;
                    string text = Text.Substring(0, _DefaultRightCursorPos - 1);
                    text += key;
                    text += Text.Substring(_DefaultRightCursorPos);
                    Text = text;
                    _CursorPosition = _DefaultRightCursorPos;
                    Select(_CursorPosition, 0);

                    _LastTextMask = new StringBuilder(Text);
                }
                else
                {
                    // Overwrite. The TextBox left the key at the caret and pushed the old slot
                    // character one index right, so skipping two characters drops the old one. For
                    // "__/__ " with the caret at 0 and key 1, Text is "1__/__ " and becomes "1" +
                    // "_/__ ". The caret then moves to NextInputPosition(1) = 1.
                    _MaskInternalType[_CursorPosition] = _TypeText;
                    string text = Text.Substring(0, _CursorPosition);
                    text += key;
                    text += Text.Substring(_CursorPosition + 2);
                    Text = text;
                    _CursorPosition = NextInputPosition(_CursorPosition + 1);
                    Select(_CursorPosition, 0);

                    _LastTextMask = new StringBuilder(Text);
                }
            }

            // The TextBox must not accept another character until OnKeyDown grants one.
            MaxLength = _MaskFormated.Length;
        }

        /// <summary>
        /// Keeps _CursorPosition in step with the TextBox caret and clamps it to the input range.
        /// The clamped value is stored, but the visible caret is moved only in the right-aligned
        /// cases.
        /// </summary>
        private void MaskEdit_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (Common.IsInDesignMode)
            {
                return;
            }

            if (_IsLostFocus)
            {
                return;
            }
            
            // Select calls below raise this event again. The positions then match, and the call
            // returns here.
            if (_CursorPosition == base.SelectionStart)
            {
                return;
            }

            _CursorPosition = base.SelectionStart;

            if (base.SelectionStart > _InputLastPos + 1)
            {
                _CursorPosition = _InputLastPos+1;
            }
            else if (base.SelectionStart < _InputFirstPos)
            {
                _CursorPosition = _InputFirstPos;
            }
            // A caret fixed at the right goes back there on every move.
            if (_Rightbehavior && FixedCursorRightPosition)
            {
                _CursorPosition = _InputLastPos + 1;
                Select(_CursorPosition, 0);
            }
            else if (_Rightbehavior && base.SelectionStart < _DefaultRightCursorPos)
            {
                // A click, or a selection made before any key press, snaps back to the entry
                // caret. A selection made by keys after a press is left alone.
                if (base.SelectionLength == 0 || _IsFirstPress==false)
                {
                    _CursorPosition = _DefaultRightCursorPos;
                    Select(_CursorPosition, 0);
                }
            }
        }

        /// <summary>
        /// Builds all mask state: the cultures, the expanded mask, the slot arrays and the initial
        /// text. It then attaches the editing handlers. A mask that matches no named pattern and is
        /// not a valid user mask throws with the resource message.
        /// </summary>
        private void MaskEdit_Loaded(object sender, RoutedEventArgs e)
        {
            this.AcceptsReturn = false;
            if (Common.IsInDesignMode)
            {
                _Loaded = true;
                return;
            }

            // Saved so a positive sign can undo the negative colours.
            _NormalBackground = this.Background;
            _NormalForeground = this.Foreground;

            if (CultureInput != "")
            {
                _CultureInfoDisplay = new CultureInfo(CultureInput);
            }
            if (CultureLoad != "")
            {
                _CultureInfoLoad = new CultureInfo(CultureLoad);
            }

            // Named patterns resolve here. None means Mask is used as a user mask.
            _DataType = ResolvePartternMask();
            if (_DataType == InputDataType.None)
            {
                if (!IsValidUserMask())
                {
                    throw new Exception(Resource.MaskEdit_MaskInvalid);
                }
                else
                {
                    // The trailing '*' adds a space literal after the last slot, giving the caret
                    // a cell at _InputLastPos + 1. The named patterns get theirs in
                    // ResolvePartternMask.
                    if (!_MaskToApply.EndsWith("*"))
                    {
                        _MaskToApply += "*";
                    }
                }
            }

            InitTextMask();

            // Text from markup is read into the slots before TextChanged is hooked, so these
            // writes are not taken for typing.
            InternalLoadText();

            this.SelectionChanged += new RoutedEventHandler(MaskEdit_SelectionChanged);
            this.TextChanged += new TextChangedEventHandler(MaskEdit_TextChanged);
            this.GotFocus += new RoutedEventHandler(MaskedEdit_GotFocus);
            this.LostFocus += new RoutedEventHandler(MaskedEdit_LostFocus);
            this.LayoutUpdated += new EventHandler(MaskedEdit_LayoutUpdated);

            // The loaded text is the baseline that later edits are checked and restored against.
            _LastTextMask = new StringBuilder(Text);

            _Loaded = true;
        }

        private void MaskedEdit_LayoutUpdated(object sender, EventArgs e)
        {
            // This catches Text set from outside, such as by a binding. When the unmasked value
            // differs from the last accepted one, or the length no longer matches the mask, the
            // text is read again through LoadText. A field left with UnMaskedAtLostfocus keeps its
            // unmasked text until MaskedEdit_GotFocus loads it back.
            if (UnMaskedAtLostfocus && _IsLostFocus)
            {
                return;
            }
            // Unmasked forms are compared, so a reload happens only when the extracted value or
            // the text length differs. _NotChanged makes the next TextChanged return at once.
            if (UnMaskText() != UnMaskText(_LastTextMask.ToString()))
            {
                _NotChanged = true;
                LoadText(Text, _CultureInfoLoad);
            }
            else if (Text.Length != _MaskFormated.Length)
            {
                    _NotChanged = true;
                    LoadText(Text, _CultureInfoLoad);
            }
        }
        /// <summary>
        /// On leaving the field: fill empty slots with the replacement characters, park the caret,
        /// and briefly set Text to the unmasked value. The masked text is kept only when
        /// UnMaskedAtLostfocus is false.
        /// </summary>
        private void MaskedEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Common.IsInDesignMode)
            {
                return;
            }
            
            // Swallows the first TextChanged raised by the writes below.
            _NotChanged = true;

            string txt = Text;

            //fill empty numeric positions
            if (ReplaceEmptyNumeric != "")
            {
                // Empty '9' slots get the filler, but only when at least one slot already holds
                // text, so an untouched field stays blank. Filled slots are marked as text, so
                // unmasking and shifting treat them as entered digits.
                int i;
                char[] txtarray = txt.ToCharArray();
                bool hastext=false;

                List<int> numericposlist = new List<int>();
                for (i = _InputFirstPos; i <= _InputLastPos; i++)
                {
                    if (_MaskInternalType[i] == _TypeEmpty)
                    {
                        if (_MaskInputChar[i] == '9')
                        {
                            numericposlist.Add(i);
                            txtarray[i] = ReplaceEmptyNumeric.ToCharArray()[0];
                        }
                    }
                    else if (_MaskInternalType[i] == _TypeText)
                    {
                        hastext = true;
                    }
                }
                if (hastext)
                {
                    foreach (int i2 in numericposlist)
                    {
                        _MaskInternalType[i2] = _TypeText;
                    }
                    StringBuilder b = new StringBuilder();
                    foreach (char c in txtarray)
                    {
                        b.Append(c);
                    }
                    txt = b.ToString();
                    this.Text = txt;
                }
            }
            //fill empty text positions
            if (ReplaceEmptyText != "")
            {
                // Same pass for empty 'X' slots with ReplaceEmptyText, working on the text the
                // numeric pass produced.
                int i;
                char[] txtarray = txt.ToCharArray();
                bool hastext = false;

                List<int> txtposlist = new List<int>();
                for (i = _InputFirstPos; i <= _InputLastPos; i++)
                {
                    if (_MaskInternalType[i] == _TypeEmpty)
                    {
                        if (_MaskInputChar[i] == 'X')
                        {
                            txtposlist.Add(i);
                            txtarray[i] = ReplaceEmptyText.ToCharArray()[0];
                        }
                    }
                    else if (_MaskInternalType[i] == _TypeText) 
                    {
                        hastext = true;
                    }
                }
                if (hastext)
                {
                    foreach (int i2 in txtposlist)
                    {
                        _MaskInternalType[i2] = _TypeText;
                    }
                    StringBuilder b = new StringBuilder();
                    foreach (char c in txtarray)
                    {
                        b.Append(c);
                    }
                    txt = b.ToString();
                    this.Text = txt;
                }
            }

            // Right-aligned masks with a decimal part park the caret on the last integer slot,
            // found by walking left from the separator. Without a decimal part, or with a fixed
            // caret, it goes past the last slot. Left masks go to the first slot.
            if (_Rightbehavior)
            {
                int? decimalpos = null;
                if (_HasDecimalMask)
                {
                    decimalpos = GetDecimalPosition();
                    _CursorPosition = PreviusInputPosition(decimalpos.Value);
                }
                if (!decimalpos.HasValue || FixedCursorRightPosition)
                {
                    _CursorPosition = _InputLastPos + 1;
                }
            }
            else
            {
                _CursorPosition = _InputFirstPos;
            }
            Select(_CursorPosition, 0);
            // Set before the Text swaps below, so MaskEdit_TextChanged ignores them at its focus
            // check.
            _IsLostFocus = true;
            _IsFirstPress = false;

            // Text holds the unmasked value for a moment, and the masked text goes back unless
            // UnMaskedAtLostfocus is set.
            string tmpNotUnMasked = this.Text;
            this.Text = TextUnMasked;
            if (!UnMaskedAtLostfocus)
            {
                this.Text = tmpNotUnMasked;
            }
        }
        /// <summary>
        /// Re-reads the text when it was changed from outside or left unmasked, then places the
        /// caret and records the accepted text. Clearing _IsLostFocus last turns editing back on.
        /// </summary>
        private void MaskedEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Common.IsInDesignMode)
            {
                return;
            }
            if (UnMaskedAtLostfocus)
            {
                // A field not yet unmasked gets its same text back and raises no TextChanged to
                // take the flag, which would then swallow the first typed key.
                _NotChanged = Text.Length != _MaskFormated.Length;
                LoadText(Text, _CultureInfoLoad);
            }
            else
            {
                if (UnMaskText() != UnMaskText(_LastTextMask.ToString()))
                {
                    _NotChanged = true;
                    LoadText(Text, _CultureInfoLoad);
                }
            else if (Text.Length != _MaskFormated.Length)
            {
                    _NotChanged = true;
                    LoadText(Text, _CultureInfoLoad);
                }
            }
            // Right-aligned masks start at the entry caret. Left masks keep the clicked position,
            // clamped to the input range.
            if (_Rightbehavior)
            {
                int? decimalpos = null;
                if (_HasDecimalMask)
                {
                    decimalpos = GetDecimalPosition();
                    _CursorPosition = decimalpos.Value;
                }
                if (!decimalpos.HasValue || FixedCursorRightPosition)
                {
                    _CursorPosition = _InputLastPos + 1;
                }
            }
            else
            {
                if (base.SelectionStart < _InputFirstPos)
                {
                    _CursorPosition = _InputFirstPos;
                }
                else if (base.SelectionStart > _InputLastPos)
                {
                    _CursorPosition = _InputLastPos + 1;
                }
                else
                {
                    _CursorPosition = base.SelectionStart;
                }
            }
            Select(_CursorPosition, 0);
            _LastTextMask = new StringBuilder(Text);
            _IsLostFocus = false;
        }

        /// <summary>
        /// First half of typing. Deletion, navigation, Tab and paste are handled here in full.
        /// Other keys are blocked unless the caret is on an input slot or at the right-aligned
        /// entry caret, or the key is a sign, AM/PM or separator key. In those cases MaxLength
        /// grows by one, so the base TextBox inserts the character for MaskEdit_TextChanged to
        /// apply.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Before load the key is dropped, and the base TextBox does not see it.
            if (!_Loaded)
            {
                return;
            }

            _IsFirstPress = true;

            if (Common.IsInDesignMode)
            {
                base.OnKeyDown(e);
                return;
            }

            _keyPreviewValid = false;
            _keyPreviewUnknown = false;
            // Take back any allowance left from the previous key, so the text cannot grow.
            MaxLength = _MaskInternalType.Length;

            bool controlSelected = ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control);
            bool shiftSelected = ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) == System.Windows.Input.ModifierKeys.Shift);

            bool isDelKey = (e.Key == System.Windows.Input.Key.Delete);
            bool isBackKey = (e.Key == System.Windows.Input.Key.Back);
            // Deletion works directly on the slot arrays, and the key never reaches the TextBox.
            if (isDelKey || isBackKey)
            {
                // At the entry caret, Backspace and Delete drop the last integer digit and slide
                // the others right through ShiftRight. With a selection, the selected slots are
                // cleared first, and only Backspace also shifts.
                if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                {
                    if (base.SelectionLength > 0)
                    {
                        // The selection starts one cell later and is one shorter, which leaves out
                        // the cell at the caret.
                        Select(_CursorPosition + 1, base.SelectionLength - 1);
                        ClearValueToMask();

                        if (isBackKey)
                        {
                            ShiftRight();
                        }
                    }
                    else
                    {
                        ShiftRight();
                    }
                    Select(_DefaultRightCursorPos, 0);
                }
                else
                {
                    // Elsewhere a selection is cleared to prompts. Delete keeps the caret (or
                    // sends it to the entry caret), and Backspace steps it back.
                    if (base.SelectionLength != 0)
                    {
                        ClearValueToMask();
                        if (isDelKey)
                        {
                            if (_Rightbehavior && _CursorPosition < _DefaultRightCursorPos)
                            {
                                _CursorPosition = _DefaultRightCursorPos;
                                Select(_CursorPosition, 0);
                            }
                            else
                            {
                                Select(_CursorPosition, 0);
                                if (_ShiftLeftOnDelete)
                                {
                                    ShiftLeft(_CursorPosition);
                                    Select(_CursorPosition, 0);
                                }
                            }
                        }
                        else
                        {
                            // As with Delete, right-aligned numbers go back to the right cursor.
                            if (_Rightbehavior && _CursorPosition < _DefaultRightCursorPos)
                            {
                                _CursorPosition = _DefaultRightCursorPos;
                            }
                            else if (_CursorPosition > _InputFirstPos)
                            {
                                _CursorPosition--;
                                _CursorPosition = PreviusInputPosition(_CursorPosition);
                            }
                            Select(_CursorPosition, 0);
                        }
                    }
                    else
                    {
                        // Delete with no selection clears the slot under the caret. With
                        // _ShiftLeftOnDelete set, the later characters close the gap.
                        if (isDelKey)
                        {
                            Select(_CursorPosition, 1);
                            ClearValueToMask();
                            Select(_CursorPosition, 0);
                            if (_ShiftLeftOnDelete)
                            {
                                ShiftLeft(_CursorPosition);
                                Select(_CursorPosition, 0);
                            }
                        }
                        else
                        {
                            // Backspace steps back to the previous input slot, passing separators,
                            // and clears it.
                            if (_CursorPosition > _InputFirstPos)
                            {
                                _CursorPosition = PreviusInputPosition(_CursorPosition - 1);
                                Select(_CursorPosition, 1);
                                ClearValueToMask();
                            }
                            Select(_CursorPosition, 0);
                        }
                    }
                }
                e.Handled = true;
                
                // The result of the deletion is the new accepted text.
                _LastTextMask = new StringBuilder(Text);
            }
            else if (e.Key == System.Windows.Input.Key.Tab)
            {
                // Tab is left to the TextBox so focus can move on.
                e.Handled = false;
            }
            else if (KeyHelper.IsClipboadPaste(e.Key) == true)
            {
                // Keys KeyHelper.IsClipboadPaste reports are blocked, so text enters only key by
                // key through the slot checks.
                e.Handled = true;
                _LastTextMask = new StringBuilder(Text);
            }
            else if (KeyHelper.IsMoveKey(e.Key))
            {
                // Caret keys are handled here so the caret lands only on input slots. Shift with a
                // plain arrow is handed to the TextBox while the selection stays inside the input
                // range.
                e.Handled = true;
                if (e.Key == System.Windows.Input.Key.Left)
                {
                    if (controlSelected == true && shiftSelected == false)
                    {
                        // The caret goes to the first input slot, past any leading literal.
                        _CursorPosition = _InputFirstPos;
                        Select(_CursorPosition, 0);
                    }
                    else if (controlSelected == true && shiftSelected == true)
                    {
                        // Ctrl+Shift+Left selects from the first slot up to the caret.
                        int backupcursor=_CursorPosition;
                        Select(_InputFirstPos, backupcursor - _InputFirstPos);
                        _CursorPosition = _InputFirstPos;
                    }
                    else if (shiftSelected == true)
                    {
                        if (_CursorPosition > _InputFirstPos)
                        {
                            e.Handled = false;
                        }
                    }
                    else if (_CursorPosition > _InputFirstPos)
                    {
                        // Plain Left steps back one cell and on to the nearest input slot. Since
                        // the caret is past _InputFirstPos, the walk stops at the first slot at
                        // the latest.
                        _CursorPosition = PreviusInputPosition(_CursorPosition - 1);
                        if (_CursorPosition >= _InputFirstPos)
                        {
                            Select(_CursorPosition, 0);
                        }
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Right)
                {
                    if (controlSelected == true && shiftSelected == false)
                    {
                        // Ctrl+Right goes to the last cell of the text, not to _InputLastPos + 1.
                        _CursorPosition = _MaskInternalType.Length-1;
                        Select(_CursorPosition, 0);
                    }
                    else if (controlSelected == true && shiftSelected == true)
                    {
                        int backupcursor = _CursorPosition;
                        // Ctrl+Shift+Right selects from the caret through the last slot.
                        Select(backupcursor, _InputLastPos-backupcursor+1);
                        _CursorPosition = _InputLastPos;
                    }
                    else if(shiftSelected==true)
                    {
                        if (_CursorPosition + base.SelectionLength <= _InputLastPos)
                        {
                            e.Handled = false;
                        }
                    }
                    else if (_CursorPosition <= _InputLastPos)
                    {
                        // Plain Right moves to the next input slot, but no further than one past
                        // the last slot.
                        _CursorPosition = NextInputPosition(_CursorPosition + 1);
                        if (_CursorPosition > _InputLastPos)
                        {
                            _CursorPosition = _InputLastPos + 1;
                        }
                        Select(_CursorPosition, 0);
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Home || e.Key == System.Windows.Input.Key.PageUp)
                {
                    // Ctrl+Shift+Home selects back to the first slot. Home and PageUp otherwise
                    // put the caret on the first slot.
                    if (controlSelected == true && shiftSelected == true && e.Key == System.Windows.Input.Key.Home)
                    {
                        int newlength=_CursorPosition-_InputFirstPos;
                        Select(_InputFirstPos, newlength);
                    }
                    else
                    {
                        _CursorPosition = _InputFirstPos;
                        Select(_CursorPosition, 0);
                    }
                }
                else if (e.Key == System.Windows.Input.Key.End || e.Key == System.Windows.Input.Key.PageDown)
                {
                    // Ctrl+Shift+End selects through the last slot. End and PageDown otherwise put
                    // the caret past it.
                    if (controlSelected == true && shiftSelected == true && e.Key == System.Windows.Input.Key.End)
                    {
                        int newlength = _InputLastPos - _CursorPosition + 1;
                        Select(_CursorPosition, newlength);
                    }
                    else
                    {
                        _CursorPosition = _InputLastPos + 1;
                        Select(_CursorPosition, 0);
                    }
                }
            }
            else
            {
                // Any other key is blocked by default and let through only by the checks below.
                e.Handled = true;

                // Sign and AM/PM keys count only when the mask has such a cell. Each separator key
                // counts only when the mask has that separator.
                if (_ShowSignal && KeyHelper.IsSignalKeyPreview(e.Key))
                {
                    _keyPreviewUnknown = true;
                }
                if (_ShowAMPM && KeyHelper.IsAMPMKeyPreview(e.Key, _CultureInfoDisplay))
                {
                    _keyPreviewUnknown = true;
                }
                if (_HasDecimalMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsDecimalKeyPreview(e.Key))
                    {
                        _keyPreviewUnknown = true;
                    }
                }
                if (_HasDateSepMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsDateplaceholderKeyPreview(e.Key))
                    {
                        _keyPreviewUnknown = true;
                    }
                }
                if (_HasTimeSepMask && !_keyPreviewUnknown)
                {
                    if (KeyHelper.IsTimeplaceholderKeyPreview(e.Key))
                    {
                        _keyPreviewUnknown = true;
                    }
                }

                // Special keys are let through wherever the caret is, and MaskEdit_TextChanged
                // works out which one arrived.
                if (_keyPreviewUnknown)
                {
                    MaxLength += 1;
                    e.Handled = false;
                    _keyPreviewValid = true;
                }

                // A normal key is let through at the right-aligned entry caret, or at a caret
                // inside the input range when no special key was found.
                if (
                    (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos) |
                    (_CursorPosition >= _InputFirstPos && _CursorPosition <= _InputLastPos && !_keyPreviewValid)
                )
                {
                    _SavedPreview = null;

                    if (_Rightbehavior && _CursorPosition == _DefaultRightCursorPos)
                    {
                        // Right-aligned entry needs a free slot to push into. With all integer
                        // slots full, the key stays blocked.
                        if (GetRightNextEmptyPosition().HasValue)
                        {
                            MaxLength += 1;
                            e.Handled = false;
                            _keyPreviewValid = true;
                        }
                    }
                    //text is variable and desired value
                    else if (_MaskInputChar[_CursorPosition] != _NoInputChar)
                    {
                        // A caret on a separator or literal inside the range gets nothing. When
                        // typing over a selection, keep the text and selection from before the
                        // TextBox replaces them.
                        if (base.SelectionLength > 0)
                        {
                            _SavedPreview = new TextPreview();
                            _SavedPreview.SelectionLength = base.SelectionLength;
                            _SavedPreview.SelectionStart = base.SelectionStart;
                            _SavedPreview.Text = Text;
                        }
                        MaxLength += 1;
                        e.Handled = false;
                        _keyPreviewValid = true;
                    }
                }
            }
            // The base TextBox acts only when e.Handled was left false.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Loads a value with the load culture chosen at load.
        /// </summary>
        public void LoadText(object value)
        {
            LoadText(value, _CultureInfoLoad);
        }
        /// <summary>
        /// Rebuilds the slot arrays and text from the _MaskToApply resolved at load, then re-reads
        /// the current Text into the slots. Mask is not resolved again, and nothing happens before
        /// the first load.
        /// </summary>
        public void Reload()
        {
            if (!_Loaded)
            {
                return;
            }
            _Loaded = false;
            this.AcceptsReturn = false;
            if (Common.IsInDesignMode)
            {
                _Loaded = true;
                return;
            }

            // Handlers are detached first so the rebuild's Text writes reach none of them.
            this.SelectionChanged -= new RoutedEventHandler(MaskEdit_SelectionChanged);
            this.TextChanged -= new TextChangedEventHandler(MaskEdit_TextChanged);
            this.GotFocus -= new RoutedEventHandler(MaskedEdit_GotFocus);
            this.LostFocus -= new RoutedEventHandler(MaskedEdit_LostFocus);
            this.LayoutUpdated -= new EventHandler(MaskedEdit_LayoutUpdated);

            InitTextMask();

            InternalLoadText();

            this.SelectionChanged += new RoutedEventHandler(MaskEdit_SelectionChanged);
            this.TextChanged += new TextChangedEventHandler(MaskEdit_TextChanged);
            this.GotFocus += new RoutedEventHandler(MaskedEdit_GotFocus);
            this.LostFocus += new RoutedEventHandler(MaskedEdit_LostFocus);
            this.LayoutUpdated += new EventHandler(MaskedEdit_LayoutUpdated);

            _LastTextMask = new StringBuilder(Text);

            _Loaded = true;
        }

        /// <summary>
        /// Formats a date with the load culture's short date pattern. For two-digit-year masks,
        /// parts longer than two letters are cut to two, so "dd/MM/yyyy" becomes "dd/MM/yy" for
        /// SHORTDATE. Input that does not parse is returned unchanged, for LoadText to fill as far
        /// as it fits.
        /// </summary>
        private string FormatDataInputToDate(object value, CultureInfo CultureLoad)
        {
            DateTime dtvalue;
            if (DateTime.TryParse(value.ToString(), CultureLoad, DateTimeStyles.AssumeLocal, out dtvalue) == false)
            {
                return value.ToString();
            }
            else
            {
                string pattern = CultureLoad.DateTimeFormat.ShortDatePattern;
                // Parts are split on the culture's date separator and joined again with it. The
                // extra trailing separator is then removed.
                string[] patternParts = pattern.Split(CultureHelper.GetDateplaceholder(CultureLoad).ToCharArray());
                pattern = "";
                string sep = CultureHelper.GetDateplaceholder(CultureLoad);
                foreach (string part in patternParts)
                {
                    if (part.Length > 2)
                    {
                        if (_DataType == InputDataType.DateY2)
                        {
                            pattern += part.Substring(0, 2) + sep;
                        }
                        else
                        {
                            pattern += part + sep;
                        }
                    }
                    else
                    {
                        pattern += part + sep;
                    }
                }
                if (pattern.EndsWith(sep))
                {
                    pattern = pattern.Substring(0, pattern.Length - 1);
                }
                return dtvalue.ToString(pattern);
            }
        }

        /// <summary>
        /// Parses with TimeSpan.TryParse and writes hours and minutes, plus seconds for TimeHMS, as
        /// two digits each, joined by the load culture's time separator. For example, 9:05 gives
        /// "09:05". Input that does not parse is returned unchanged.
        /// </summary>
        private string FormatDataInputToTime(object value, CultureInfo CultureLoad)
        {
            TimeSpan tsvalue;
            if (TimeSpan.TryParse(value.ToString(),out tsvalue) == false)
            {
                return value.ToString();
            }
            else
            {
                string sep = CultureHelper.GetTimeplaceholder(CultureLoad);
                if (_DataType == InputDataType.TimeHM)
                {
                    return tsvalue.Hours.ToString().PadLeft(2, '0') + sep + tsvalue.Minutes.ToString().PadLeft(2, '0');
                }
                else
                {
                    return tsvalue.Hours.ToString().PadLeft(2, '0') + sep + tsvalue.Minutes.ToString().PadLeft(2, '0') + sep + tsvalue.Seconds.ToString().PadLeft(2, '0');
                }
            }
        }

        /// <summary>
        /// Resets the field to the blank mask and fills the slots from value. The value is first
        /// turned into text by its type: dates and times in the mask's layout, numbers normalised
        /// through double, and strings read according to the mask kind. The text is then poured
        /// into the slots with a strategy per mask kind, each character checked by
        /// KeyHelper.IsValidKeyAtPos. Whatever does not fit is dropped.
        /// </summary>
        public void LoadText(object value, CultureInfo CultureLoad)
        {
            string textData = "";
            bool isTimewithAMPMsignal = false;

            // A DateTime matches the slots only in date masks. Other masks get its plain culture
            // text.
            if (value is DateTime)
            {
                if (_DataType == InputDataType.DateY2 || _DataType == InputDataType.DateY4)
                {
                    textData = FormatDataInputToDate(value, CultureLoad);
                }
                else
                {
                    textData = Convert.ToString(value, CultureLoad);
                }
            }
            else if (value is TimeSpan)
            {
                if (_DataType == InputDataType.TimeHM || _DataType == InputDataType.TimeHMS)
                {
                    textData = FormatDataInputToTime(value, CultureLoad);
                    // In AM/PM masks, hours above 12 become 12-hour time and set the PM flag:
                    // 15:30 gives "03:30" with PM.
                    if (_ShowAMPM)
                    {
                        int val = 0;
                        if (int.TryParse(textData.Substring(0, 2), out val))
                        {
                            if (val > 12)
                            {
                                val -= 12;
                                textData = val.ToString().PadLeft(2, '0') + textData.Substring(2);
                                isTimewithAMPMsignal = true;
                            }
                        }
                    }
                }
                else
                {
                    textData = Convert.ToString(value, CultureLoad);
                }
            }
            else if (value is short || value is int || value is long || value is decimal || value is float || value is double)
            {
                // Numbers go through double so every numeric type formats alike. For example,
                // decimal 12.50 gives "12.50" and then "12.5" in a culture with '.' as decimal
                // separator.
                textData = Convert.ToString(value, CultureLoad);
                textData=double.Parse(textData, NumberStyles.Number, CultureLoad).ToString(CultureLoad);
            }
            else
            {
                // A non-empty string is read according to the mask kind. Null and other types go
                // through Convert.ToString, which yields an empty string for null.
                if (value is string && value.ToString().Length != 0)
                {
                    switch (_DataType)
                    {
                        case InputDataType.None:
                        case InputDataType.Repeater:
                            textData = Convert.ToString(value, CultureLoad);
                            break;
                        case InputDataType.Number:
                            double tmpConvert = 0;
                            // A number that does not parse leaves textData empty, so the field
                            // loads blank.
                            if (double.TryParse(Convert.ToString(value, CultureLoad), NumberStyles.Number, CultureLoad, out tmpConvert))
                            {
                                textData = tmpConvert.ToString(CultureLoad);
                            }
                            break;
                        case InputDataType.DateY2:
                        case InputDataType.DateY4:
                            textData = FormatDataInputToDate(value, CultureLoad);
                            break;
                        case InputDataType.TimeHM:
                        case InputDataType.TimeHMS:
                            // The AM/PM designator is removed before parsing, and a PM suffix sets
                            // the PM flag: "03:30 PM" parses as 03:30 with PM.
                            string textTime = value.ToString().ToUpper();
                            string[] amppms = CultureHelper.GetAMPMplaceholders(CultureLoad);
                            if (_ShowAMPM)
                            {
                                if (textTime.EndsWith(amppms[0].ToUpper()))
                                {
                                    textTime = textTime.Replace(amppms[0].ToUpper(), "");
                                }
                                else if (textTime.EndsWith(amppms[1].ToUpper()))
                                {
                                    textTime = textTime.Replace(amppms[1].ToUpper(), "");
                                    isTimewithAMPMsignal = true;
                                }
                                textTime = textTime.Trim();
                            }
                            textData = FormatDataInputToTime(textTime, CultureLoad);
                            if (_ShowAMPM)
                            {
                                int val = 0;
                                if (int.TryParse(textData.Substring(0, 2), out val))
                                {
                                    // A 24-hour string such as "15:30" becomes "03:30" with PM.
                                    if (val > 12 && val<=23)
                                    {
                                        val -= 12;
                                        textData = val.ToString().PadLeft(2, '0') + textData.Substring(2);
                                        isTimewithAMPMsignal = true;
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    textData = Convert.ToString(value, CultureLoad);
                }
            }
            // Start from the blank mask and mark every slot empty, so the fill below begins from
            // scratch.
            Text = _MaskFormated;
            _LastTextMask = new StringBuilder(Text);

            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeText)
                    _MaskInternalType[i] = _TypeEmpty;
            }

            // Empty text leaves the blank mask in place.
            if (textData.Length != 0)
            {
                if (_InputToLower)
                {
                    textData = textData.ToLower();
                }
                if (_InputToUpper)
                {
                    textData = textData.ToUpper();
                }

                char[] txtvalue=null;
                char[] txtmask = _MaskFormated.ToCharArray();

                //Load MaskEdit_Number
                if (_DataType == InputDataType.Number)
                {
                    // A leading sign is removed and remembered. The integer and decimal parts are
                    // split on the load culture's decimal separator and filled separately.
                    bool negativepoint = false;
                    if (textData.StartsWith(CultureHelper.GetNegativeSignal(CultureLoad)))
                    {
                        textData = textData.Substring(1);
                        negativepoint = true;
                    }
                    else if (textData.StartsWith(CultureHelper.GetPositiveSignal(CultureLoad)))
                    {
                        textData = textData.Substring(1);
                    }

                    // Left-aligned: integer digits fill empty slots from the first one, and digits
                    // beyond the slots are dropped. For LEFTNUMBER(5.2), which gives "99,999.99*",
                    // the value 123.45 loads as "12,3__.45 ".
                    if (_Rightbehavior==false)
                    {
                        char sepdecimal = CultureHelper.GetDecimalplaceholder(CultureLoad).ToCharArray()[0];
                        string[] tmpsplit = textData.Split(new char[] { sepdecimal });
                        txtvalue = tmpsplit[0].ToCharArray();
                        int i = 0;
                        int pos = GetLeftNextEmptyPosition().Value;
                        while (i < txtvalue.Length)
                        {
                            // A non-digit ends the integer part.
                            if (char.IsNumber(txtvalue[i]))
                            {
                                if (_MaskInternalType[pos] == _TypeEmpty)
                                {
                                    char chartest = _MaskInputChar[pos];
                                    if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                                    {
                                        txtmask[pos] = txtvalue[i];
                                        _MaskInternalType[pos] = _TypeText;
                                    }
                                }
                                i++;
                                int? tmppos = GetLeftNextEmptyPosition();
                                if (tmppos.HasValue==false)
                                {
                                    break;
                                }
                                pos = tmppos.Value;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Decimal digits start at the first slot after the decimal separator and
                        // stop at the last slot.
                        if (tmpsplit.Length > 1 && _HasDecimalMask)
                        {
                            txtvalue = tmpsplit[1].ToCharArray();
                            i = 0;
                            pos = NextInputPosition(GetDecimalPosition().Value);
                            while (i < txtvalue.Length && pos <= _InputLastPos)
                            {
                                if (char.IsNumber(txtvalue[i]))
                                {
                                    if (_MaskInternalType[pos] == _TypeEmpty)
                                    {
                                        char chartest = _MaskInputChar[pos];
                                        if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                                        {
                                            txtmask[pos] = txtvalue[i];
                                            _MaskInternalType[pos] = _TypeText;
                                        }
                                    }
                                    i++;
                                    pos++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Right-aligned: the integer digits are reversed and filled from the entry
                        // caret leftward, so they end up right-justified. For RIGHTNUMBER(5.2),
                        // 123.45 loads as "__,123.45 ". With 1234567, only the last five digits
                        // fit, giving "34,567".
                        char sepdecimal = CultureHelper.GetDecimalplaceholder(CultureLoad).ToCharArray()[0];
                        string[] tmpsplit = textData.Split(new char[] { sepdecimal });
                        txtvalue = tmpsplit[0].ToCharArray().Reverse().ToArray();
                        int i = 0;
                        int pos = GetRightNextEmptyPosition().Value;
                        while (i < txtvalue.Length)
                        {
                            if (char.IsNumber(txtvalue[i]))
                            {
                                if (_MaskInternalType[pos] == _TypeEmpty)
                                {
                                    char chartest = _MaskInputChar[pos];
                                    if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                                    {
                                        txtmask[pos] = txtvalue[i];
                                        _MaskInternalType[pos] = _TypeText;
                                    }
                                }
                                i++;
                                int? tmppos = GetRightNextEmptyPosition();
                                if (tmppos.HasValue == false)
                                {
                                    break;
                                }
                                pos = tmppos.Value;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (tmpsplit.Length > 1 && _HasDecimalMask)
                        {
                            txtvalue = tmpsplit[1].ToCharArray();
                            i = 0;
                            // Decimal digits start at the first slot after the entry caret.
                            pos = NextInputPosition(_DefaultRightCursorPos);
                            while (i < txtvalue.Length && pos <= _InputLastPos)
                            {
                                if (char.IsNumber(txtvalue[i]))
                                {
                                    if (_MaskInternalType[pos] == _TypeEmpty)
                                    {
                                        char chartest = _MaskInputChar[pos];
                                        if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                                        {
                                            txtmask[pos] = txtvalue[i];
                                            _MaskInternalType[pos] = _TypeText;
                                        }
                                    }
                                    i++;
                                    pos++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }

                    //adjust signal

                    if (negativepoint == true)
                    {
                        // A negative value writes the load culture's negative sign into every sign
                        // cell and applies the negative brushes.
                        int[] txtpos = GetSignalPosition();
                        foreach (int poss in txtpos)
                        {
                            txtmask[poss] = CultureHelper.GetNegativeSignal(CultureLoad).ToCharArray()[0];
                        }
                        if (NegativeBackground != null)
                        {
                            this.Background = NegativeBackground;
                        }
                        if (NegativeForeground != null)
                        {
                            this.Foreground = NegativeForeground;
                        }
                    }
                    else
                    {
                        this.Background = _NormalBackground;
                        this.Foreground = _NormalForeground;
                    }
                }
            //Load MaskEdit_Date
                else if (_DataType == InputDataType.DateY2 || _DataType == InputDataType.DateY4)
                {
                    // Characters are walked in step with the cells from the first slot. A slot
                    // takes a character it accepts, and a separator cell needs the load culture's
                    // date separator. Any mismatch stops the fill and leaves the rest empty.
                    txtvalue = textData.ToCharArray();
                    int i = 0;
                    int pos = _InputFirstPos;
                    while (i < txtvalue.Length && pos <= _InputLastPos)
                    {
                        if (_MaskInternalType[pos] == _TypeEmpty)
                        {
                            char chartest = _MaskInputChar[pos];
                            if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                            {
                                txtmask[pos] = txtvalue[i];
                                _MaskInternalType[pos] = _TypeText;
                                i++;
                                pos++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else if (_MaskInternalType[pos] == _TypeSeparator)
                        {
                            if (txtvalue[i].ToString() == CultureHelper.GetDateplaceholder(CultureLoad))
                            {
                                i++;
                                pos++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                } //Load MaskEdit_Time
                else if (_DataType == InputDataType.TimeHM || _DataType == InputDataType.TimeHMS)
                {
                    // Time values are walked the same way against the time separator.
                    txtvalue = textData.ToCharArray();
                    int i = 0;
                    int pos = _InputFirstPos;
                    while (i < txtvalue.Length && pos <= _InputLastPos)
                    {
                        if (_MaskInternalType[pos] == _TypeEmpty)
                        {
                            char chartest = _MaskInputChar[pos];
                            if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                            {
                                txtmask[pos] = txtvalue[i];
                                _MaskInternalType[pos] = _TypeText;
                                i++;
                                pos++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else if (_MaskInternalType[pos] == _TypeSeparator)
                        {
                            if (txtvalue[i].ToString() == CultureHelper.GetTimeplaceholder(CultureLoad))
                            {
                                i++;
                                pos++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // The AM/PM cell shows the first letter of the display culture's AM or PM
                    // designator, chosen by the flag set above.
                    if (_ShowAMPM)
                    {
                        int? txtpos = GetAMPMPosition();
                        if (txtpos.HasValue)
                        {
                            string signalampm = "";
                            if (isTimewithAMPMsignal == false)
                            {
                                signalampm = CultureHelper.GetAMplaceholder(_CultureInfoDisplay).Substring(0, 1);
                            }
                            else
                            {
                                signalampm = CultureHelper.GetPMplaceholder(_CultureInfoDisplay).Substring(0, 1);
                            }
                            txtmask[txtpos.Value] = signalampm.ToCharArray()[0];
                        }
                    }
                }
                else if (_DataType == InputDataType.None || _DataType == InputDataType.Repeater)
                {
                    // User and repeater masks: a character the slot rejects is skipped, and the
                    // next character tries the same slot. Filling stops when the slots run out.
                    txtvalue = textData.ToCharArray();
                    int i = 0;
                    int pos = _InputFirstPos;
                    while (i < txtvalue.Length && pos <= _InputLastPos)
                    {
                        if (_MaskInternalType[pos] == _TypeEmpty)
                        {
                            char chartest = _MaskInputChar[pos];
                            if (KeyHelper.IsValidKeyAtPos(chartest, txtvalue[i].ToString(), FilterText) == true)
                            {
                                txtmask[pos] = txtvalue[i];
                                _MaskInternalType[pos] = _TypeText;
                            }
                            i++;
                            int? tmppos = GetLeftNextEmptyPosition();
                            if (tmppos.HasValue == false)
                            {
                                break;
                            }
                            pos = tmppos.Value;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // The filled text becomes both Text and the accepted baseline.
                StringBuilder b = new StringBuilder();
                b.Append(txtmask);
                Text = b.ToString();
                _LastTextMask = new StringBuilder(b.ToString());
            }
        }

        /// <summary>
        /// Re-reads the current Text into the slots. At load this picks up text set in markup.
        /// </summary>
        private void InternalLoadText()
        {
            LoadText(Text, _CultureInfoLoad);
        }

        /// <summary>
        /// Index of the last slot holding text, or null when none does.
        /// </summary>
        private int? GetLastNotEmptyPosition()
        {
            int? tmppos = null;
            for (int i = _InputFirstPos; i <= _InputLastPos; i++)
            {
                if (_MaskInternalType[i] == _TypeText)
                {
                    tmppos = i;
                }
            }
            return tmppos;
        }

        /// <summary>
        /// First empty slot from _InputFirstPos onward, or null when every slot is filled. It
        /// expects _InputFirstPos to be a valid index.
        /// </summary>
        private int? GetLeftNextEmptyPosition()
        {
            int? tmppos = _InputFirstPos;
            while (_MaskInternalType[tmppos.Value] != _TypeEmpty)
            {
                tmppos++;
                if (tmppos > _InputLastPos)
                {
                    tmppos = null;
                    break;
                }
            }
            return tmppos;
        }

        /// <summary>
        /// Nearest empty slot at or left of _DefaultRightCursorPos, or null. It passes over filled
        /// slots, separators and literals alike, so in "__,123.__" with the entry caret at 6 it
        /// returns 1.
        /// </summary>
        private int? GetRightNextEmptyPosition()
        {
            int? tmppos = _DefaultRightCursorPos;
            while (_MaskInternalType[tmppos.Value] != _TypeEmpty)
            {
                tmppos--;
                if (tmppos < 0)
                {
                    tmppos = null;
                    break;
                }
            }
            return tmppos;
        }

        /// <summary>
        /// Every sign cell, but only when the mask has a sign cell. AM/PM cells carry the same
        /// marker, so without _ShowSignal the result is empty.
        /// </summary>
        private int[] GetSignalPosition()
        {
            List<int> rets = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeSignal)
                {
                    if (_ShowSignal)
                    {
                        rets.Add(i);
                    }
                }
            }

            return rets.ToArray();
        }

        /// <summary>
        /// First cell of the AM/PM designator, only when the mask has one.
        /// </summary>
        private int? GetAMPMPosition()
        {
            int? ret = null;
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeSignal)
                {
                    if (_ShowAMPM)
                    {
                        ret = i;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Indexes of all date separator cells, from left to right.
        /// </summary>
        private int[] GetDatePlacehoderPosition()
        {
            List<int> rets = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeSeparator && _MaskTemplate[i] == '/')
                {
                    rets.Add(i);
                }
            }
            return rets.ToArray();
        }

        /// <summary>
        /// Index of the decimal separator, or null when the mask has none.
        /// </summary>
        private int? GetDecimalPosition()
        {
            int? ret = null;
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeSeparator && _MaskTemplate[i] == '.')
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Indexes of all time separator cells, from left to right.
        /// </summary>
        private int[] GetTimePosition()
        {
            List<int> rets = new List<int>();
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeSeparator && _MaskTemplate[i] == ':')
                {
                    rets.Add(i);
                }
            }
            return rets.ToArray();
        }

        /// <summary>
        /// True for an input slot, empty or filled, inside the input range.
        /// </summary>
        private bool IsValidInputPosition(int atualPosition)
        {
            if (atualPosition >= _InputFirstPos && atualPosition <= _InputLastPos && (_MaskInternalType[atualPosition] == _TypeEmpty
                || _MaskInternalType[atualPosition] == _TypeText))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks left from the given index to the nearest input slot, empty or filled, counting the
        /// index itself. It returns -1 when there is none.
        /// </summary>
        private int PreviusInputPosition(int atualPosition)
        {
            int ret = atualPosition;
            while (_MaskInternalType[ret] != _TypeEmpty && _MaskInternalType[ret] != _TypeText)
            {
                ret--;
                if (ret < 0)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Walks right to the nearest input slot, counting the index itself. Anything past the last
        /// slot comes back as _InputLastPos + 1. In "12/__/__ ", NextInputPosition(2) is 3 and
        /// NextInputPosition(8) is 8.
        /// </summary>
        private int NextInputPosition(int atualPosition)
        {
            int ret = atualPosition;
            while (_MaskInternalType[ret] != _TypeEmpty && _MaskInternalType[ret] != _TypeText)
            {
                ret++;
                if (ret > _MaskInternalType.Length-1)
                {
                    break;
                }
            }
            if (ret > _InputLastPos)
            {
                ret = _InputLastPos+1;
            }
            return ret;
        }

        /// <summary>
        /// Closes gaps at and after StartPos. The filled characters are lifted out in order and
        /// written back into the first empty slots, skipping separators and literals. For example,
        /// after Delete at 1 in "1_345", the result is "1345_". It runs only when
        /// _ShiftLeftOnDelete holds, so no character moves under a different mask character.
        /// </summary>
        private void ShiftLeft(int StartPos)
        {
            char[] txt = this.Text.ToCharArray();

            StringBuilder _CopyMidTemp = new StringBuilder();
            int i;
            for (i = StartPos; i < _MaskInternalType.Length; i++)
            {
                if (_MaskInternalType[i] == _TypeText)
                {
                    _CopyMidTemp.Append(txt[i]);
                    txt[i] = PromptCharacter.ToCharArray()[0];
                    _MaskInternalType[i] = _TypeEmpty;
                }
            }

            int posToWrite = StartPos;
            for (int j = 0; j < _CopyMidTemp.Length; j++)
            {
                if (_MaskInternalType[posToWrite] == _TypeEmpty)
                {
                    _MaskInternalType[posToWrite] = _TypeText;
                    txt[posToWrite] = _CopyMidTemp[j];
                }
                else
                {
                    // A non-empty target cell is a separator or literal, so the same character is
                    // tried at the next cell.
                    j--;
                }
                posToWrite++;
            }

            StringBuilder b = new StringBuilder();
            for (int j = 0; j < txt.Length; j++)
            {
                b.Append(txt[j]);
            }
            Text = b.ToString();
            _LastTextMask = new StringBuilder(Text);
        }

        /// <summary>
        /// The same compaction, bounded by the entry caret. MaskEdit_TextChanged uses it to free
        /// the slot just before _DefaultRightCursorPos.
        /// </summary>
        private void ShiftLeftContent(int StartPos)
        {
            char[] txt = this.Text.ToCharArray();

            StringBuilder _CopyMidTemp = new StringBuilder();
            int i;
            for (i = StartPos; i < _DefaultRightCursorPos; i++)
            {
                if (_MaskInternalType[i] == _TypeText)
                {
                    _CopyMidTemp.Append(txt[i]);
                    txt[i] = PromptCharacter.ToCharArray()[0];
                    _MaskInternalType[i] = _TypeEmpty;
                }
            }

            int posToWrite = StartPos;
            for (int j = 0; j < _CopyMidTemp.Length; j++)
            {
                if (_MaskInternalType[posToWrite] == _TypeEmpty)
                {
                    _MaskInternalType[posToWrite] = _TypeText;
                    txt[posToWrite] = _CopyMidTemp[j];
                }
                else
                {
                    j--;
                }
                posToWrite++;
            }
            StringBuilder b = new StringBuilder();
            for (int j = 0; j < txt.Length; j++)
            {
                b.Append(txt[j]);
            }
            Text = b.ToString();
            _LastTextMask = new StringBuilder(Text);
        }

        /// <summary>
        /// Right-aligned Backspace: every integer digit before the entry caret is lifted out, the
        /// last one is dropped, and the rest are written back right-justified. For example,
        /// "_1,234.__" becomes "__,123.__".
        /// </summary>
        private void ShiftRight()
        {
            char[] txt = this.Text.ToCharArray();

            StringBuilder _CopyMidTemp = new StringBuilder();
            for (int i = _InputFirstPos; i < _DefaultRightCursorPos; i++)
            {
                if (_MaskInternalType[i] == _TypeText)
                {
                    _CopyMidTemp.Append(txt[i]);
                    txt[i] = PromptCharacter.ToCharArray()[0];
                    _MaskInternalType[i] = _TypeEmpty;
                }
            }

            // With one digit or none, nothing is written back and the integer slots end up empty.
            if (_CopyMidTemp.Length > 1)
            {
                _CopyMidTemp.Remove(_CopyMidTemp.Length - 1, 1);
                foreach (char c in _CopyMidTemp.ToString().ToCharArray().Reverse())
                {
                    int posToWrite = GetRightNextEmptyPosition().Value;
                    txt[posToWrite] = c;
                    _MaskInternalType[posToWrite] = _TypeText;
                }
            }

            StringBuilder b = new StringBuilder();
            for (int j = 0; j < txt.Length; j++)
            {
                b.Append(txt[j]);
            }
            Text = b.ToString();
            _LastTextMask = new StringBuilder(Text);

        }

        /// <summary>
        /// Empties the filled slots inside the current TextBox selection by writing the prompt.
        /// Separators and literals in the selection stay. It reads base.SelectionStart and
        /// SelectionLength, so callers select first.
        /// </summary>
        private void ClearValueToMask()
        {
            char[] txt = this.Text.ToCharArray();
            StringBuilder sBuilder=new StringBuilder();
            for(int i=0;i<_MaskInternalType.Length;i++)
            {
                if (i >= base.SelectionStart && i < base.SelectionStart + base.SelectionLength)
                {
                    if (_MaskInternalType[i] == _TypeText)
                    {
                        _MaskInternalType[i] = _TypeEmpty;
                        sBuilder.Append(this.PromptCharacter);
                    }
                    else
                    {
                        sBuilder.Append(txt[i]);   
                    }
                }
                else
                {
                    sBuilder.Append(txt[i]);
                }
            }
            Text = sBuilder.ToString();
            _LastTextMask = new StringBuilder(Text);
        }

        //Discover if pattern mask is avaible
        private InputDataType ResolvePartternMask()
        {
            // Expands a named pattern into a plain mask in _MaskToApply and reports its kind. A
            // mask it does not recognise returns None. It also resets the right-alignment and
            // shift flags and sets right alignment for RIGHTNUMBER.
            _MaskToApply = Mask.ToUpper();
            _ShiftLeftOnDelete = false;
            _Rightbehavior = false;
            InputDataType ret = InputDataType.None;
            // The text inside the parentheses reads prefix, digits, '.', digits, suffix. The
            // prefix may hold '$' and 'S', and the suffix any of '$', 'S' and '%'.
            // RIGHTNUMBER(S5.2) expands to "S*99,999.99*".
            if (_MaskToApply.StartsWith("RIGHTNUMBER(") || _MaskToApply.StartsWith("LEFTNUMBER("))
            {
                bool isvalid = true;

                string defaultMask = "";
                bool isRigth = false;

                if (_MaskToApply.StartsWith("RIGHTNUMBER("))
                {
                    isRigth = true;
                    defaultMask = _MaskToApply.Replace("RIGHTNUMBER(", "").Replace(")", "");
                }
                else
                {
                    defaultMask = _MaskToApply.Replace("LEFTNUMBER(", "").Replace(")", "");
                }
                string[] ar = defaultMask.Split(new char[] { '.' });

                bool dollar = false;
                bool isNegativePointLeft = false;

                bool isEuroRight = false;

                bool isNegativePointRight = false;

                bool isPercentualRight = false;

                string integerpart = "";
                string decimalpart = "";
                int len = 0;

                // Exactly one '.' is required, even without decimals: "5.0" gives no decimal part.
                if (ar.Length != 2)
                {
                    isvalid = false;
                }
                if (isvalid == true)
                {
                    defaultMask = ar[0];

                    // Up to two leading markers are taken, in either order.
                    if (defaultMask.StartsWith("$") || defaultMask.StartsWith("S"))
                    {
                        if (defaultMask.StartsWith("$"))
                        {
                            dollar = true;
                        }
                        else
                        {
                            isNegativePointLeft = true;
                        }
                        defaultMask = defaultMask.Substring(1);
                    }

                    if (defaultMask.StartsWith("$") || defaultMask.StartsWith("S"))
                    {
                        if (defaultMask.StartsWith("$"))
                        {
                            dollar = true;
                        }
                        else
                        {
                            isNegativePointLeft = true;
                        }
                        defaultMask = defaultMask.Substring(1);
                    }

                    //valid mask
                    if (!int.TryParse(defaultMask, out len))
                    {
                        isvalid = false;
                    }

                    //mask ok
                    if (isvalid == true)
                    {
                        integerpart = "";
                        // Digits with a ',' every three from the right: 5 gives "99,999" and 3
                        // gives "999".
                        for (int i = 0; i < len; i++)
                        {
                            if (i % 3 == 0 && i > 0)
                            {
                                integerpart = "," + integerpart;
                            }
                            integerpart = "9" + integerpart;
                        }
                    }
                }

                if (isvalid == true)
                {
                    defaultMask = ar[1];

                    // Trailing markers are taken in any order and number until only digits remain.
                    while (defaultMask.EndsWith("$") || defaultMask.EndsWith("S") || defaultMask.EndsWith("%"))
                    {
                        if (defaultMask.EndsWith("$"))
                        {
                            isEuroRight = true;
                        }
                        if (defaultMask.EndsWith("S"))
                        {
                            isNegativePointRight = true;
                        }
                        if (defaultMask.EndsWith("%"))
                        {
                            isPercentualRight = true;
                        }
                        defaultMask = defaultMask.Substring(0, defaultMask.Length - 1);
                    }

                    //valid mask
                    if (!int.TryParse(defaultMask, out len))
                    {
                        isvalid = false;
                    }

                    //mask ok
                    if (isvalid == true)
                    {
                        decimalpart = "";
                        for (int i = 0; i < len; i++)
                        {
                            decimalpart += "9";
                        }
                    }
                }

                //valid mask
                if (isvalid == true)
                {
                    // '*' space literals pad between the markers and the digits.
                    _MaskToApply = "";
                    if (dollar && !isNegativePointLeft)
                    {
                        _MaskToApply = "$*";
                    }
                    else if (!dollar && isNegativePointLeft)
                    {
                        _MaskToApply = "S*";
                    }
                    else if (dollar && isNegativePointLeft)
                    {
                        _MaskToApply = "$*S*";
                    }
                    _MaskToApply += integerpart;
                    if (!string.IsNullOrEmpty(decimalpart))
                    {
                        _MaskToApply = _MaskToApply + "." + decimalpart;
                    }

                    if (!isEuroRight && !isNegativePointRight && !isPercentualRight)
                    {
                        _MaskToApply += "*";
                    }
                    else if (!isEuroRight && !isNegativePointRight && isPercentualRight)
                    {
                        _MaskToApply += "*%*";
                    }
                    else if (!isEuroRight && isNegativePointRight && !isPercentualRight)
                    {
                        _MaskToApply += "*S*";
                    }
                    else if (!isEuroRight && isNegativePointRight && isPercentualRight)
                    {
                        _MaskToApply += "*%S*";
                    }
                    else if (isEuroRight && !isNegativePointRight && !isPercentualRight)
                    {
                        _MaskToApply += "*$*";
                    }
                    else if (isEuroRight && !isNegativePointRight && isPercentualRight)
                    {
                        _MaskToApply += "*%*$*";
                    }
                    else if (isEuroRight && isNegativePointRight && !isPercentualRight)
                    {
                        _MaskToApply += "*S*$*";
                    }
                    else if (isEuroRight && isNegativePointRight && isPercentualRight)
                    {
                        _MaskToApply += "*%S*$*";
                    }
                    if (isRigth)
                    {
                        _Rightbehavior = true;
                    }
                    if (!_MaskToApply.EndsWith("*"))
                    {
                        _MaskToApply += "*";
                    }
                }
                if (isvalid == true)
                {
                    ret = InputDataType.Number;
                }
            }
            else if (_MaskToApply == "SHORTDATE")
            {
                // Date and time patterns are fixed digit layouts plus the trailing space literal.
                _MaskToApply = "99/99/99*";
                ret = InputDataType.DateY2;
            }
            else if (_MaskToApply == "LONGDATE")
            {
                _MaskToApply = "99/99/9999*";
                ret = InputDataType.DateY4;
            }
            else if (_MaskToApply == "SHORTTIME")
            {
                _MaskToApply = "99:99*";
                ret = InputDataType.TimeHM;
            }
            else if (_MaskToApply == "LONGTIME")
            {
                _MaskToApply = "99:99:99*";
                ret = InputDataType.TimeHMS;
            }
            else if (_MaskToApply == "SHORTTIMEAMPM")
            {
                // The AM/PM cell follows the space literal.
                _MaskToApply = "99:99*" + _ValidAMPMChar;
                ret = InputDataType.TimeHM;
            }
            else if (_MaskToApply == "LONGTIMEAMPM")
            {
                _MaskToApply = "99:99:99*" + _ValidAMPMChar;
                ret = InputDataType.TimeHMS;
            }
            else if (_MaskToApply.StartsWith("R{"))
            {
                // R{c}(n), R{c}(Un) or R{c}(Ln): n copies of slot character c plus the trailing
                // '*', with "@U" or "@L" in front for a case modifier. For example, "R{X}(U10)"
                // becomes "@UXXXXXXXXXX*".
                bool isvalid = true;
                bool modupper=false;
                bool modlower=false;
                int  len = 0;

                string repeater = _MaskToApply.Substring(2,1);
                if (_ValidChar.IndexOf(repeater) < 0)
                {
                    isvalid = false;
                }
                if (isvalid == true)
                {
                    _MaskToApply=_MaskToApply.Replace("R{","");
                    _MaskToApply=_MaskToApply.Replace("}(","");
                    _MaskToApply=_MaskToApply.Replace(")","");
                    // After the replacements the text starts with c, which is dropped here.
                    _MaskToApply=_MaskToApply.Substring(1);
                    if (_MaskToApply.StartsWith(_ValidModifyChar[0].ToString()))
                    {
                        _MaskToApply=_MaskToApply.Substring(1);
                        modupper=true;
                    }
                    else if (_MaskToApply.StartsWith(_ValidModifyChar[1].ToString()))
                    {
                        _MaskToApply=_MaskToApply.Substring(1);
                        modlower=true;
                    }
                    if (!int.TryParse(_MaskToApply, out len))
                    {
                        isvalid=false;
                    }
                }

                //mask ok
                if (isvalid == true && len>0)
                {
                    _MaskToApply = "";
                    for (int i = 0; i < len; i++)
                    {
                        _MaskToApply += repeater;
                    }
                    _MaskToApply+="*";
                    if (modupper)
                    {
                        _MaskToApply = "@U" + _MaskToApply;
                    }
                    else if (modlower)
                    {
                        _MaskToApply = "@L" + _MaskToApply;
                    }
                }
                if (isvalid == true)
                {
                    ret = InputDataType.Repeater;
                }
            }
            return ret;
        }

        //Verify if user mask is valid
        private bool IsValidUserMask()
        {
            // A user mask may start with "@U" or "@L". After that, each character must be a slot
            // character or follow a backslash. "@U\A99" passes as an escaped A and two digit
            // slots, while "99-99" fails on '-'.
            string rettxt = _MaskToApply.ToUpper();
            if (rettxt.StartsWith("@"))
            {
                rettxt=rettxt.Substring(1);
                if (!rettxt.StartsWith(_ValidModifyChar[0].ToString()) && !rettxt.StartsWith(_ValidModifyChar[1].ToString()))
                {
                    return false;
                }
                rettxt=rettxt.Substring(1);
            }
            char[] txt = rettxt.ToUpper().ToCharArray();

            bool ret = true;
            bool useEscape = false;
            foreach (char cr in txt)
            {
                if (useEscape)
                {
                    useEscape = false;
                }
                else
                {
                    if (cr.Equals(_EscapeChar))
                    {
                        useEscape = true;
                    }
                    else if (_ValidChar.IndexOf(cr) < 0)
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        //Generate pattern mask with template
        private void InitTextMask()
        {
            // Turns _MaskToApply into the display template and the three per-cell arrays, then
            // derives the input range, shifting and the right entry caret. Each mask character
            // yields one cell, except culture symbols and the AM/PM designator, which yield one
            // per character of their text. For example, "99/99*" in a culture with '/' as date
            // separator gives "__/__ " with cells Empty, Empty, Separator, Empty, Empty, Literal.
            _InputToLower = false;
            _InputToUpper = false;
            _HasDecimalMask = false;
            _HasDateSepMask = false;
            _HasTimeSepMask = false;
            _ShowSignal = false;
            _ShowAMPM = false;
            _InputFirstPos = -1;
            _InputLastPos = -1;
            _ShiftLeftOnDelete = false;
            _DefaultRightCursorPos = 0;
            string _Informedtext = _MaskToApply.ToUpper();
            // The '@' prefix and its modifier letter take no cells.
            if (_Informedtext.StartsWith("@"))
            {
                _Informedtext = _Informedtext.Substring(1);
                if (_Informedtext.StartsWith(_ValidModifyChar[0].ToString()))
                {
                    _InputToUpper = true;
                }
                else if (_Informedtext.StartsWith(_ValidModifyChar[1].ToString()))
                {
                    _InputToLower = true;
                }
                _Informedtext = _Informedtext.Substring(1);
            }
            char[] txt = _Informedtext.ToUpper().ToCharArray();
            string char_text = "";
            bool useEscape = false;
            List<char> valid_text = new List<char>();
            List<char> valid_domain_pos = new List<char>();
            List<char> valid_domain_char = new List<char>();
            foreach (char cr in txt)
            {
                // The escaped character is shown as written and takes no input.
                if (useEscape)
                {
                    useEscape = false;
                    char_text += cr.ToString();
                    valid_text.Add(_TypeEscaped);
                    valid_domain_pos.Add(_NoInputChar);
                    valid_domain_char.Add(_NoInputChar);
                }
                else
                {
                    if (cr.Equals(_EscapeChar))
                    {
                        useEscape = true;
                    }
                    else if (_ValidChar.IndexOf(cr) >= 0)
                    {
                        char_text += PromptCharacter;
                        valid_text.Add(_TypeEmpty);
                        valid_domain_pos.Add(cr);
                        valid_domain_char.Add(cr);
                    }
                    else if (_ValidSignalChar.Equals(cr))
                    {
                        // A sign cell starts showing the first character of the positive sign.
                        char_text += CultureHelper.GetPositiveSignal(_CultureInfoDisplay).Substring(0,1);
                        valid_text.Add(_TypeSignal);
                        valid_domain_pos.Add(_NoInputChar);
                        valid_domain_char.Add(_TypeSignal);
                        _ShowSignal = true;
                    }
                    else if (_ValidAMPMChar.Equals(cr))
                    {
                        // Each character of the AM designator becomes its own signal cell.
                        string signalpoint=CultureHelper.GetAMplaceholder(_CultureInfoDisplay);
                        char_text += signalpoint;
                        foreach (char cr2 in signalpoint.ToCharArray())
                        {
                            valid_text.Add(_TypeSignal);
                            valid_domain_pos.Add(_NoInputChar);
                            valid_domain_char.Add(_TypeSignal);
                        }
                        _ShowAMPM = true;
                    }
                    else if (_SpecialChar.IndexOf(cr) >= 0)
                    {
                        string specialchar = "";
                        char char_type = _TypeSeparator;
                        if (cr == '/')
                        {
                            specialchar = CultureHelper.GetDateplaceholder(_CultureInfoDisplay);
                            _HasDateSepMask = true;
                        }
                        else if (cr == ':')
                        {
                            specialchar = CultureHelper.GetTimeplaceholder(_CultureInfoDisplay);
                            _HasTimeSepMask = true;
                        }
                        else if (cr == '.')
                        {
                            specialchar = CultureHelper.GetDecimalplaceholder(_CultureInfoDisplay);
                            _HasDecimalMask = true;
                        }
                        else if (cr == '%')
                        {
                            char_type = _TypeLiteral;
                            specialchar = CultureHelper.GetPercentSymbol(_CultureInfoDisplay);
                        }
                        else if (cr == '$')
                        {
                            char_type = _TypeLiteral;
                            specialchar = CultureHelper.GetCurrencySymbol(_CultureInfoDisplay);
                        }
                        else if (cr == '*')
                        {
                            char_type = _TypeLiteral;
                            specialchar = " ";
                        }
                        else if (cr == ',')
                        {
                            char_type = _TypeLiteral;
                            specialchar =CultureHelper.GetThousandsplaceholder(_CultureInfoDisplay);
                        }
                        else
                        {
                            specialchar = cr.ToString();
                        }

                        char_text += specialchar;
                        // A multi-character symbol, such as a longer currency string, gets one
                        // cell per character, all with the same type and template character.
                        for (int i = 0; i < specialchar.Length; i++)
                        {
                            valid_text.Add(char_type);
                            valid_domain_pos.Add(_NoInputChar);
                            valid_domain_char.Add(cr);
                        }
                    }
                }
            }

            // Input slots are all empty at this point, so the first and last empty cells bound the
            // input range.
            int cind = -1;
            foreach (char cr in valid_text)
            {
                cind++;
                if (cr == _TypeEmpty)
                {
                    if (_InputFirstPos == -1)
                    {
                        _InputFirstPos = cind;
                    }
                    _InputLastPos = cind;
                }
            }

            // _ShiftLeftOnDelete holds when all slot characters are equal and there is at least
            // one slot.
            char charbefore = '\0';
            bool allSlotsSameChar = true;
            foreach (char c in valid_domain_pos)
            {
                if (c != _NoInputChar)
                {
                    if (charbefore == '\0')
                    {
                        charbefore = c;
                    }
                    else if (charbefore != c)
                    {
                        allSlotsSameChar = false;
                        break;
                    }
                }
            }
            if (allSlotsSameChar)
            {
                if (charbefore != '\0')
                {
                    _ShiftLeftOnDelete = true;
                }
            }


            _MaskFormated = char_text;
            _MaskInternalType = valid_text.ToArray();
            _MaskInputChar = valid_domain_pos.ToArray();
            _MaskTemplate = valid_domain_char.ToArray();
            MaxLength = _MaskFormated.Length;

            // The right entry caret is the decimal separator, or past the last slot when there is
            // no decimal part or the caret is fixed at the right.
            if (_Rightbehavior)
            {
                int? decimalpos = GetDecimalPosition();
                if (decimalpos.HasValue)
                {
                    if (FixedCursorRightPosition)
                    {
                        _DefaultRightCursorPos = _InputLastPos + 1;
                    }
                    else
                    {
                        _DefaultRightCursorPos = decimalpos.Value;
                    }
                }
                else
                {
                    _DefaultRightCursorPos = _InputLastPos + 1;
                }
            }
        }

        /// <summary>
        /// Unmasks the current Text.
        /// </summary>
        private string UnMaskText()
        {
            return UnMaskText(Text);
        }
        /// <summary>
        /// Builds the raw value from masked text, cell by cell. Filled slots are copied, and empty
        /// slots give the replacement characters if any are set. Separators are kept or mapped to
        /// the load culture, sign cells only set a negative flag, AM/PM cells are copied, and
        /// literals are dropped. For example, "- __,123.45 " under S*99,999.99* gives "-123.45".
        /// </summary>
        private string UnMaskText(string valuetext)
        {
            char[] MaskedText = valuetext.ToCharArray();
            StringBuilder strBuilder = new StringBuilder();
            bool isNegative = false;
            bool textEdited = false;
            char decimalpointchar = '\0';

            CultureInfo cultureLoad=null;
            // An unset CultureLoad uses the thread's current culture at the time of the call.
            if (CultureLoad == "")
            {
                cultureLoad = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            else
            {
                cultureLoad = _CultureInfoLoad;
            }
            for (int i = 0; i < _MaskInternalType.Length; i++)
            {
                // Shorter text, such as an unmasked value still in Text, is read only as far as it
                // goes.
                if (i >= MaskedText.Length)
                {
                    break;
                }
                if (_MaskInternalType[i] == _TypeEmpty)
                {
                    if (!string.IsNullOrEmpty(ReplaceEmptyNumeric))
                    {
                        if (_MaskInputChar[i] == '9')
                        {
                            strBuilder.Append(ReplaceEmptyNumeric);
                        }
                    }
                    if (!string.IsNullOrEmpty(ReplaceEmptyText))
                    {
                        if (_MaskInputChar[i] == 'X')
                        {
                            strBuilder.Append(ReplaceEmptyText);
                        }
                    }
                }
                else if (_MaskInternalType[i] == _TypeSeparator)
                {
                    if (UnMaskPreserveDisplayCulture == true)
                    {
                        if (MaskedText[i].ToString() == CultureHelper.GetDecimalplaceholder(_CultureInfoDisplay))
                        {
                            decimalpointchar = MaskedText[i];
                        }
                        strBuilder.Append(MaskedText[i]);
                    }
                    else
                    {
                        if (MaskedText[i].ToString() == CultureHelper.GetDecimalplaceholder(_CultureInfoDisplay))
                        {
                            decimalpointchar = CultureHelper.GetDecimalplaceholder(cultureLoad).ToCharArray()[0];
                            strBuilder.Append(decimalpointchar);
                        }
                        else if (MaskedText[i].ToString() == CultureHelper.GetDateplaceholder(_CultureInfoDisplay))
                        {
                            strBuilder.Append(CultureHelper.GetDateplaceholder(cultureLoad));
                        }
                        else if (MaskedText[i].ToString() == CultureHelper.GetTimeplaceholder(_CultureInfoDisplay))
                        {
                            strBuilder.Append(CultureHelper.GetTimeplaceholder(cultureLoad));
                        }
                    }
                }
                else if (_MaskInternalType[i] == _TypeText)
                {
                    strBuilder.Append(MaskedText[i]);
                    textEdited = true;
                }
                else if (_MaskInternalType[i] == _TypeSignal)
                {
                    if (UnMaskPreserveDisplayCulture == true)
                    {
                        if (_ShowSignal)
                        {
                            if (MaskedText[i].ToString() == CultureHelper.GetNegativeSignal(_CultureInfoDisplay) && isNegative == false)
                            {
                                isNegative = true;
                            }
                        }
                        else if (_ShowAMPM)
                        {
                            strBuilder.Append(MaskedText[i]);
                        }
                    }
                    else
                    {
                        if (_ShowSignal)
                        {
                            if (MaskedText[i].ToString() == CultureHelper.GetNegativeSignal(cultureLoad) && isNegative == false)
                            {
                                isNegative = true;
                            }
                        }
                        else if (_ShowAMPM)
                        {
                            strBuilder.Append(MaskedText[i]);
                        }
                    }
                }
            }
            // No filled slot at all gives an empty string, even when fillers or AM/PM cells added
            // characters.
            if (textEdited == false)
            {
                strBuilder.Remove(0, strBuilder.Length);
            }
            else //fixed ,.00 => 0.00 or ,00 => 0.00
            {
                // A trailing decimal separator is dropped and a leading one gets a zero: "12."
                // gives "12" and ".5" gives "0.5".
                if (strBuilder[strBuilder.Length - 1] == decimalpointchar)
                {
                    strBuilder.Remove(strBuilder.Length - 1, 1);
                }
                if (strBuilder[0] == decimalpointchar)
                {
                    strBuilder.Insert(0, new char[] { '0' });
                }
                // The sign goes in front of everything, in the same culture as the separators.
                if (isNegative)
                {
                    if (UnMaskPreserveDisplayCulture == true)
                    {
                        strBuilder.Insert(0, CultureHelper.GetNegativeSignal(_CultureInfoDisplay).ToCharArray());
                    }
                    else
                    {
                        strBuilder.Insert(0, CultureHelper.GetNegativeSignal(cultureLoad).ToCharArray());
                    }
                }
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Checks a new CultureInput name by building a CultureInfo from it, and throws with the
        /// resource message when that fails. The display culture is built in MaskEdit_Loaded.
        /// </summary>
        private static void CultureInputPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CultureInfo culture = new CultureInfo((string)e.NewValue);
            }
            catch
            {
                throw new Exception(string.Format(Resource.MaskEdit_CultureInputInvalid, e.NewValue));
            }
        }

        /// <summary>
        /// Checks a new CultureLoad name the same way, throwing with its own resource message. The
        /// load culture is built in MaskEdit_Loaded.
        /// </summary>
        private static void CultureLoadPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CultureInfo culture = new CultureInfo((string)e.NewValue);
            }
            catch
            {
                throw new Exception(string.Format(Resource.MaskEdit_CultureLoadInvalid, e.NewValue));
            }
        }
    }
}
