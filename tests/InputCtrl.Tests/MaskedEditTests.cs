/*
 * Types into the masked fields of MaskedEditDemo through the text host, and into extra MaskedEdit
 * controls that Add creates with a mask, an input culture and a load culture. The checks compare
 * Text, which shows the mask with its placeholders, against TextUnMasked or the demo's unmasked
 * labels. host.Run("show") follows the adding of fields, and the invalid-mask test shows that a
 * mask error only surfaces at that call.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Silverlight.Host;
using Silverlight.InputCtrl;
using Xunit;

// One app at a time: Application.Current is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InputCtrl.Tests
{
    /// <summary>
    /// MaskedEdit as a user types into it in MaskedEditDemo; fields the demo lacks are added to its
    /// page with explicit cultures.
    /// </summary>
    public class MaskedEditTests
    {
        /// <summary>
        /// Both cultures default to en-US, so results do not depend on the machine's culture unless
        /// a test passes another. The new control joins the panel that holds MaskNum.
        /// </summary>
        private static MaskedEdit Add(TextHost host, string name, string mask, string cultureInput = "en-US", string cultureLoad = "en-US")
        {
            MaskedEdit edit = new MaskedEdit { Name = name, Mask = mask, CultureInput = cultureInput, CultureLoad = cultureLoad };
            ((Panel)host.Find<MaskedEdit>("MaskNum").Parent).Children.Add(edit);
            return edit;
        }

        [Fact]
        public void MaskedEditDemo_TypesIntoMasksAndShowsTheUnmaskedValueOnLeave()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            NumberFormatInfo number = CultureInfo.CurrentCulture.NumberFormat;

            // The x is refused, and the trailing negative sign makes the value negative. On leave,
            // the unmasked label reads -123 and 45 joined by the current culture's separator.
            host.Run("type MaskNum 12x3" + number.NumberDecimalSeparator + "45" + number.NegativeSign);
            // Letters are upper-cased and the 1 is refused in a letter slot, giving ABC-2345.
            host.Run("type MaskPrd ab1c2345");
            Assert.Equal("ABC-2345 ", host.Find<MaskedEdit>("MaskPrd").Text);
            // Back removes the last digit, Home moves to the first slot, and Delete clears it,
            // giving _BC-234_. The unmasked BC234 skips the placeholders and the literal.
            host.Run("key MaskPrd Back");
            host.Run("key MaskPrd Home");
            host.Run("key MaskPrd Delete");
            host.Run("focus MaskCus");

            Assert.Equal("-123" + number.NumberDecimalSeparator + "45", host.Find<TextBlock>("LblNumUnMask").Text);
            Assert.Equal("_BC-234_ ", host.Find<MaskedEdit>("MaskPrd").Text);
            Assert.Equal("BC234", host.Find<TextBlock>("LblPrdUnMask").Text);
        }

        [Fact]
        public void DateTimeAndAmPmMasks_MoveOverSeparatorsAndTakeTheDesignatorKeys()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            MaskedEdit date = Add(host, "Date", "ShortDate");
            MaskedEdit longDate = Add(host, "LongDate", "LongDate", "de-DE");
            MaskedEdit time = Add(host, "Time", "LongTimeAMPM");
            host.Run("show");
            // Empty masks show their placeholders and literals, and the time starts with AM as its
            // designator.
            Assert.Equal("__/__/__ ", date.Text);
            Assert.Equal("__:__:__ AM", time.Text);

            // A separator key jumps past the next separator; letters are refused.
            host.Run("type Date 1/5/x09");
            // In de-DE the long date is shown with dots, while TextUnMasked gives 24/12/2009 with
            // slashes.
            host.Run("type LongDate 24122009");
            // The p among the digits sets the designator to PM without taking a digit slot.
            host.Run("type Time 0930p15");
            Assert.Equal("1_/5_/09 ", date.Text);
            Assert.Equal("1/5/09", date.TextUnMasked);
            Assert.Equal("24.12.2009 ", longDate.Text);
            Assert.Equal("24/12/2009", longDate.TextUnMasked);
            Assert.Equal("09:30:15 PM", time.Text);
            // Typing A alone switches the designator back to AM. The unmasked time holds it with
            // no space.
            host.Run("type Time A");
            Assert.Equal("09:30:15AM", time.TextUnMasked);

            // 14:05 loads into the 12-hour mask as 02:05:00 PM.
            time.LoadText(new TimeSpan(14, 5, 0));
            Assert.Equal("02:05:00 PM", time.Text);
        }

        [Fact]
        public void RightNumber_FillsFromTheRightWithSignAndDecimalPerCulture()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            MaskedEdit num = Add(host, "Num", "RightNumber(6.2S)", "de-DE");
            MaskedEdit display = Add(host, "Display", "RightNumber(6.2S)", "de-DE");
            display.UnMaskPreserveDisplayCulture = true;
            MaskedEdit fixedRight = Add(host, "Fixed", "RightNumber(6.2)");
            fixedRight.FixedCursorRightPosition = true;
            host.Run("show");

            // The displayed text __1.234,5_ - shows six integer slots, two decimal slots and a
            // sign. TextUnMasked gives -1234.5 with a dot, while Display keeps the comma because
            // UnMaskPreserveDisplayCulture is set.
            host.Run("type Num 1234,5-");
            host.Run("type Display 1234,5-");
            Assert.Equal("__1.234,5_ - ", num.Text);
            Assert.Equal("-1234.5", num.TextUnMasked);
            Assert.Equal("-1234,5", display.TextUnMasked);
            // Typing + flips the sign back to positive.
            host.Run("type Num +");
            Assert.Equal("1234.5", num.TextUnMasked);
            host.Run("key Num Left ctrl shift");
            host.Run("key Num Back");
            host.Run("type Num 45");
            // After the selection, Back and 45, the checked text is ___._45,5_ with a plus sign.
            Assert.Equal("___._45,5_ + ", num.Text);

            host.Run("type Fixed 12345");
            // With FixedCursorRightPosition the caret stays at 10 after 12345 is typed.
            Assert.EndsWith("caret=10", host.Run("show Fixed").TrimEnd());
            host.Run("key Fixed Back");
            // Back removes the last digit and the rest shift right, so 123.45 becomes 12.34.
            Assert.Equal("___,_12.34 ", fixedRight.Text);

            // The value is read in the load culture whatever culture the thread formats with.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            // -98.7 loads as de-DE text, ___._98,7_ with a minus sign, even though the thread
            // formats with fr-FR.
            num.LoadText(-98.7);
            Assert.Equal("___._98,7_ - ", num.Text);
        }

        [Fact]
        public void Delete_ShiftsTheRestLeftWhenAllSlotsShareTheMaskCharacter()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            // All four slots of 9999 share one mask character, so deleting the first shifts 234
            // left and leaves the last slot empty.
            MaskedEdit same = Add(host, "Same", "9999");
            host.Run("show");
            host.Run("type Same 1234");
            host.Run("key Same Home");
            host.Run("key Same Delete");
            Assert.Equal("234_ ", same.Text);
        }

        [Fact]
        public void TextSetFromOutside_IsReloadedOnLayoutAndAFreshUnmaskingFieldKeepsItsFirstKey()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            MaskedEditDemo.ClsTwoWaySample sample = (MaskedEditDemo.ClsTwoWaySample)host.Find<MaskedEdit>("MaskYear").DataContext;
            // Year is set on the bound object, not in the control. The show that follows lays the
            // page out, and the field reloads as 1999.
            sample.Year = 1999;
            host.Run("show");
            Assert.Equal("1999 ", host.Find<MaskedEdit>("MaskYear").Text);

            MaskedEdit unmasked = Add(host, "UnMasked", "9999");
            // With UnMaskedAtLostfocus the field shows the mask while it has the focus, and only
            // the unmasked 12 after the focus leaves.
            unmasked.UnMaskedAtLostfocus = true;
            host.Run("show");
            host.Run("type UnMasked 12");
            Assert.Equal("12__ ", unmasked.Text);
            host.Run("focus MaskNum");
            Assert.Equal("12", unmasked.Text);
        }

        [Fact]
        public void CtrlLeft_PutsTheCaretOnTheFirstSlotPastALeadingLiteral()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            // The mask starts with the literal '('. Ctrl+Left lands on the first digit slot, so 3
            // overwrites the 1, giving (32_).
            MaskedEdit phone = Add(host, "Phone", @"\(999\)\-999");
            host.Run("show");
            host.Run("type Phone 12");
            host.Run("key Phone Left ctrl");
            host.Run("type Phone 3");
            Assert.Equal("(32_)-___ ", phone.Text);
        }

        [Fact]
        public void NumberLoad_DropsFractionDigitsTheMaskHasNoSlotFor()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            MaskedEdit left = Add(host, "Left", "LeftNumber(4.2)");
            MaskedEdit right = Add(host, "Right", "RightNumber(4.2S)");
            host.Run("show");
            // Both loads show the integer 1 and the fraction .23. The digits after the second
            // decimal do not appear.
            left.LoadText(1.2345);
            right.LoadText(1.234567);
            Assert.Equal("1,___.23 ", left.Text);
            Assert.Equal("_,__1.23 + ", right.Text);
        }

        [Fact]
        public void InvalidMaskOrCulture_RaisesTheResourceMessage()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            // 99-AA is refused when the host shows the page, and the exception appears in the show
            // output as unhandled.
            Add(host, "Bad", "99-AA");
            Assert.Contains("unhandled: Exception: Mask setting invalid according to mask syntax", host.Run("show"));
            // An invalid CultureLoad throws at once, in the setter.
            Exception error = Assert.Throws<Exception>(() => new MaskedEdit().CultureLoad = "no culture!");
            Assert.Equal("The selected culture to load information is invalid", error.Message);
        }
    }
}
