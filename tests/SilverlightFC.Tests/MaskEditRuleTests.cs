using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight.FC;
using Xunit;

namespace SilverlightFC.Tests
{
    /// <summary>The MaskEdit rules: editing keys, culture keys, right-aligned masks, case, loading and bad masks.</summary>
    public class MaskEditRuleTests
    {
        [Fact]
        public void Back_and_Delete_clear_slots_moves_stay_in_the_input_slots_and_paste_is_blocked()
        {
            var host = ExampleTests.Start();
            host.Run("type mskPhone 5551234567");
            Assert.Contains("#mskPhone text=\"(555) 123-456_ \" caret=13", host.Run("key mskPhone Back"));
            host.Run("key mskPhone Home");
            Assert.Contains("#mskPhone text=\"(555) 123-456_ \" caret=1", host.Run("key mskPhone Left"));
            host.Run("key mskPhone Right");
            host.Run("key mskPhone Right");
            Assert.Contains("caret=6", host.Run("key mskPhone Right"));
            // All slots take '9', so Delete also moves the later digits left.
            Assert.Contains("#mskPhone text=\"(555) 234-56__ \" caret=6", host.Run("key mskPhone Delete"));
            Assert.Contains("caret=14", host.Run("key mskPhone End"));

            Clipboard.SetText("999");
            Assert.Contains("#mskPhone text=\"(555) 234-56__ \"", host.Run("key mskPhone V ctrl"));
        }

        [Fact]
        public void Sign_and_separator_keys_follow_the_culture_of_CultureInput()
        {
            var host = ExampleTests.Start();
            var amount = host.Find<MaskEdit>("mskAmount");
            Assert.Contains("#mskAmount text=\"+12__,5_ \" caret=7", host.Run("type mskAmount 12,5"));
            Assert.Contains("#mskAmount text=\"-12__,5_ \"", host.Run("type mskAmount -"));
            Assert.Equal(Colors.Red, ((SolidColorBrush)amount.Foreground).Color);
            // '.' is no sign or separator in pt-BR.
            Assert.Contains("#mskAmount text=\"-12__,5_ \" caret=7", host.Run("type mskAmount ."));
            Assert.Contains("#mskAmount text=\"+12__,5_ \"", host.Run("type mskAmount +"));
            Assert.NotEqual(Colors.Red, (amount.Foreground as SolidColorBrush)?.Color);

            // de-DE: '.' jumps past the next date separator, ':' past the time separator, '/' is dropped.
            Assert.Contains("#mskDate text=\"1_.5_.2009 __:3_ \" caret=15", host.Run("type mskDate 1.5.2009/:3"));
        }

        [Fact]
        public void RIGHTNUMBER_fills_from_the_right_and_Back_moves_the_digits_right()
        {
            var host = ExampleTests.Start();
            Assert.Contains("#mskTotal text=\"$ 12,345.__ \" caret=8", host.Run("type mskTotal 12345"));
            Assert.Contains("#mskTotal text=\"$ _1,234.__ \" caret=8", host.Run("key mskTotal Back"));
            Assert.Contains("#mskTotal text=\"$ _1,234.5_ \" caret=10", host.Run("type mskTotal .5"));
            // Back at the anchor, a digit moves only the whole part; the decimals stay.
            host.Run("focus mskPhone");
            Assert.Contains("#mskTotal text=\"$ 12,346.5_ \" caret=8", host.Run("type mskTotal 6"));

            // With no decimals the anchor is past the last cell, and digits still come in there.
            var whole = new MaskEdit { Name = "mskWhole", Mask = "RIGHTNUMBER(3.0)", CultureInput = "en-US" };
            host.Find<StackPanel>("LayoutRoot").Children.Add(whole);
            host.Run("show");
            host.Run("type mskWhole 12");
            Assert.Equal("_12 ", whole.Text);
        }

        [Fact]
        public void At_U_forces_upper_case_and_LoadText_fills_what_TextUnMask_gives_back()
        {
            var host = ExampleTests.Start();
            Assert.Contains("#mskCode text=\"ABC-123 \"", host.Run("type mskCode ab1c123"));
            host.Run("click btnLoad");
            string screen = host.Run("click btnUnMask");
            Assert.Contains("#mskAmount text=\"-1234,5_ \"", screen);
            Assert.Contains("#mskDate text=\"24.12.2009 18:30 \"", screen);
            Assert.Contains("#txtValues text=\"5551234567 | ABC123 | -1234.5 | 24/12/200918:30 | \"", screen);

            // A '.' in the value is the mask's separator even where the culture shows another one
            // and the cells do not line up with the mask's characters.
            var total = new MaskEdit { Name = "mskReal", Mask = "RIGHTNUMBER($5.2)", CultureInput = "pt-BR" };
            host.Find<StackPanel>("LayoutRoot").Children.Add(total);
            host.Run("show");
            total.LoadText("12345.67");
            Assert.Equal("R$ 12.345,67 ", total.Text);
        }

        [Fact]
        public void A_mask_with_other_characters_or_a_bad_RIGHTNUMBER_gives_MaskEdit_MaskInvalid()
        {
            var host = ExampleTests.Start();
            var root = host.Find<StackPanel>("LayoutRoot");
            root.Children.Add(new MaskEdit { Mask = "99?" });
            root.Children.Add(new MaskEdit { Mask = "RIGHTNUMBER(5)" });
            string screen = host.Run("show");
            Assert.Equal(2, screen.Split("unhandled: Exception: MaskEdit object does not contain mask value.").Length - 1);
        }
    }
}
