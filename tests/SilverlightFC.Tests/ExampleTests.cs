/*
 * Drives the example app inside a text host with commands such as "show", "type", "key" and
 * "click". Each command returns the screen as text, listing elements by #name with their text,
 * caret, border and tooltip, and the tests assert on that text. The assembly attribute runs these
 * tests one after another, since they share static state such as ValidatorManager and the
 * clipboard.
 */
using Silverlight.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SilverlightFC.Tests
{
    /// <summary>The example app's MaskEdits and validators, typed in as the text host runs it.</summary>
    public class ExampleTests
    {
        /// <summary>
        /// A fresh host per test keeps typed values from one test out of the next; the other test
        /// classes start their hosts through this method too.
        /// </summary>
        internal static TextHost Start() => TextHost.Start("Silverlight.FC.Example");

        [Fact]
        public void MaskEdit_shows_its_mask_takes_the_keys_that_fit_and_gives_the_value_without_the_mask()
        {
            var host = Start();
            string screen = host.Run("show");
            // Each empty slot shows as '_', and the masked text ends with one space.
            Assert.Contains("#mskPhone text=\"(___) ___-____ \"", screen);
            Assert.Contains("#mskDate text=\"__.__.____ __:__ \"", screen);

            // 'x' fits no digit slot and is dropped, so ten digits fill the mask and the caret
            // stops at 14, just past the last digit.
            screen = host.Run("type mskPhone 55x51234567");
            Assert.Contains("#mskPhone text=\"(555) 123-4567 \" caret=14", screen);
            host.Run("type mskAmount -12,5");
            screen = host.Run("click btnUnMask");
            // Fields are joined with " | " and empty ones leave empty parts; the amount typed as
            // "-12,5" comes back as "-12.5".
            Assert.Contains("#txtValues text=\"5551234567 |  | -12.5 |  | \"", screen);
        }

        [Fact]
        public void Validators_show_their_errors_and_the_button_clicks_only_when_its_groups_validate()
        {
            var host = Start();
            string screen = host.Run("type txtAge 5");
            Assert.Contains("#txtAge text=\"5\" caret=1 border=Red/1 tooltip=\"Age is 18 to 99\"", screen);
            Assert.Contains("    Border #errAge\n      StackPanel\n        TextBlock text=\"Age is 18 to 99\"", screen.Replace("\r", ""));

            screen = host.Run("click btnSave");
            Assert.Contains("#txtName text=\"(your name)\" border=Red/1 tooltip=\"Name is required\"", screen);
            Assert.Contains("#txtStatus text=\"\"", screen);

            host.Run("type txtAge 0");
            host.Run("type txtName Ann");
            host.Run("type txtBirth 1.2.2001");
            screen = host.Run("click btnSave");
            Assert.Contains("#txtStatus text=\"Person saved\"", screen);
            Assert.Contains("#errName text=\"Name is required\\n\" collapsed", screen);
        }
    }
}
