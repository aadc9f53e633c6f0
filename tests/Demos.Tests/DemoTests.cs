/*
 * Starts each demo app by name in the text host, sometimes with startup settings such as Culture,
 * and drives it with text commands such as click, type, select, check, key and wheel. Results are
 * read in two ways: from the rendered description that host.Run returns, or by finding elements
 * and reading their properties. Invalid and Shown wrap the two checks the validation tests repeat
 * most.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Silverlight.Host;
using Xunit;

// One app at a time: Application.Current is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Demos.Tests
{
    /// <summary>
    /// Each demo app started through its App class in the text host and used as a user would.
    /// </summary>
    public class DemoTests
    {
        private static bool Invalid(TextHost host, string name)
        {
            // "show name" returns the element's rendered description. A failed validation is
            // recognised only by the border=Red fragment, so a tooltip alone does not count.
            return host.Run("show " + name).Contains("border=Red");
        }

        private static bool Shown(TextHost host, string name)
        {
            // Only Visible counts as shown; Collapsed reads as hidden.
            return host.Find<FrameworkElement>(name).Visibility == Visibility.Visible;
        }

        [Fact]
        public void WorkingGroupDemo_ValidatesByGroupSwitchesGroupsOffAndResets()
        {
            TextHost host = TextHost.Start("WorkingGroupDemo");
            Assert.StartsWith("<UserControl x:Class=\"WorkingGroupDemo.MainPage\"", host.Find<TextBox>("LblXaml").Text);
            Assert.Contains("ReadResourceFile(\"WorkingGroupDemo.Code\")", host.Find<TextBox>("LblCode").Text);

            // Validating group 1 on its own flags both group 1 fields. It leaves the group 2 age
            // field and the combo untouched.
            host.Run("click BntVldG1");
            Assert.True(Invalid(host, "TxtNameG1") && Invalid(host, "TxtMailG1"));
            Assert.Contains("The e-mail is required", host.Run("show MsgMailG1"));
            Assert.True(Shown(host, "MsgNameG1"));
            Assert.False(Invalid(host, "MaskAgeG2") || Invalid(host, "CboTest") || Shown(host, "MsgAgeG2"));

            // After ChkG1 is checked, validating all groups clears group 1 and flags the age field
            // and the combo with their messages.
            host.Run("check ChkG1");
            host.Run("click BntVldAll");
            Assert.False(Invalid(host, "TxtNameG1") || Shown(host, "MsgNameG1"));
            Assert.True(Invalid(host, "MaskAgeG2") && Shown(host, "MsgAgeG2") && Invalid(host, "CboTest") && Shown(host, "MsgCboG3"));

            // Unchecking ChkG1 puts group 1 back into validation.
            host.Run("uncheck ChkG1");
            host.Run("click BntVldG1");
            Assert.True(Invalid(host, "TxtNameG1") && Shown(host, "MsgNameG1"));

            host.Run("click BntResetAll");
            // The reset is checked field by field: every border is cleared, and in the next loop
            // every message is hidden.
            foreach (string name in new[] { "TxtNameG1", "TxtMailG1", "MaskAgeG2", "CboTest" })
                Assert.False(Invalid(host, name));
            foreach (string name in new[] { "MsgNameG1", "MsgMailG1", "MsgAgeG2", "MsgCboG3" })
                Assert.False(Shown(host, name));
        }

        [Fact]
        public void RangeValidatorDemo_FailsOutOfRangeAndNoItemAndPassesInRange()
        {
            // Culture and UICulture are given different cultures to show that each one lands
            // separately on CurrentCulture and CurrentUICulture.
            TextHost host = TextHost.Start("RangeValidatorDemo", "Culture=de-DE", "UICulture=fr-FR");
            Assert.Equal("de-DE", CultureInfo.CurrentCulture.Name);
            Assert.Equal("fr-FR", CultureInfo.CurrentUICulture.Name);
            Assert.Contains("GetType().Namespace + \".Code\"", host.Find<TextBox>("LblCode").Text);

            // 500 is outside the range of 1 to 100, and the combo has no selection yet, so both
            // fail.
            host.Run("type MaskNum 500");
            host.Run("click BntVldAll");
            Assert.Contains("tooltip=\"The number must be from 1 to 100\"", host.Run("show MaskNum"));
            Assert.True(Invalid(host, "CboTest"));

            // Three Back keys remove the three digits of 500, so 50 is typed into an empty field.
            for (int i = 0; i < 3; i++)
                host.Run("key MaskNum Back");
            host.Run("type MaskNum 50");
            host.Run("select CboTest 1");
            host.Run("click BntVldAll");
            Assert.False(Invalid(host, "MaskNum") || Invalid(host, "CboTest"));

            // BntResetItem sets the combo back to index -1, so it fails again. MaskNum keeps its
            // valid 50.
            host.Run("click BntResetItem");
            host.Run("click BntVldAll");
            Assert.Equal(-1, host.Find<ComboBox>("CboTest").SelectedIndex);
            Assert.True(Invalid(host, "CboTest"));
            Assert.False(Invalid(host, "MaskNum"));
        }

        [Fact]
        public void MaskedEditDemo_MasksTypingShowsUnmaskedValuesAndBindsYearAndAge()
        {
            TextHost host = TextHost.Start("MaskedEditDemo");
            Assert.Contains("ReadResourceFile(\"MaskEditDemo.Code\")", host.Find<TextBox>("LblCode").Text);
            Assert.Equal("Currency Number (" + CultureInfo.CurrentCulture.Name + ")", host.Find<TextBlock>("lblcurrLng").Text);
            // Reading the separator from the current culture lets the expected unmasked value
            // follow whatever culture the test runs under.
            string dec = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // The 1 in ab1c is refused, leaving the unmasked abc. MaskUcase upper-cases the
            // letters and shows unfilled slots as _.
            host.Run("type MaskText ab1c");
            host.Run("type MaskUcase hello");
            Assert.Equal("abc", host.Find<TextBlock>("LblTextUnMask").Text);
            Assert.StartsWith("HELLO_", host.Find<TextBox>("MaskUcase").Text);

            host.Run("type MaskCurr 12345");
            // Moving the focus away is what updates the unmasked label.
            host.Run("focus MaskNum");
            Assert.Equal("12345", host.Find<TextBlock>("LblCurrUnMask").Text);
            // Checking ChkFixRight clears the currency field. Digits typed after that fill from
            // the right, so 12345 reads as 123 and 45 around the decimal separator.
            host.Run("check ChkFixRight");
            Assert.Equal("", host.Find<TextBlock>("LblCurrUnMask").Text);
            host.Run("type MaskCurr 12345");
            host.Run("focus MaskNum");
            Assert.Equal("123" + dec + "45", host.Find<TextBlock>("LblCurrUnMask").Text);

            TextBox year = host.Find<TextBox>("MaskYear");
            // The year and age boxes share one ClsTwoWaySample as their DataContext. Typing into
            // them and then leaving writes 1999 and 42 back to it through their bindings.
            MaskedEditDemo.ClsTwoWaySample sample = (MaskedEditDemo.ClsTwoWaySample)year.DataContext;
            Assert.Same(sample, host.Find<TextBox>("MaskAge").DataContext);
            Assert.StartsWith(DateTime.Now.Year.ToString(), year.Text);
            host.Run("type MaskYear 1999");
            host.Run("type MaskAge 42");
            host.Run("focus MaskNum");
            Assert.Equal(1999, sample.Year);
            Assert.Equal(42, sample.Age);
        }

        [Fact]
        public void TestMaskEdit_GridShowsTheCountriesWithTheirPhonesAndMasks()
        {
            TextHost host = TextHost.Start("TestMaskEdit");
            string grid = host.Run("show dgNavigator");
            // Each grid row renders as its columns joined by " | ". The two rows check the
            // country, phone and mask for USA and India.
            Assert.Contains("USA | 1114844190576761111111 | (999) 999-9999 /x 999999999999", grid);
            Assert.Contains("India | 9900588888 | +/91 999999999999999", grid);
        }

        [Fact]
        public void CodeViewer_SelectsTheVisibleTabAndScrollsByTheWheelDelta()
        {
            TextHost host = TextHost.Start("RangeValidatorDemo");
            TextBox xaml = host.Find<TextBox>("LblXaml");
            TextBox code = host.Find<TextBox>("LblCode");

            // The host shows a text box's selection only while it has the focus.
            host.Run("click BntSelectAll");
            // selection=0+N means a selection that starts at 0 and runs the whole text length N.
            Assert.EndsWith(" selection=0+" + xaml.Text.Length, host.Run("show LblXaml").TrimEnd());
            // Selecting the tab at index 1 shows the code, so the same button now selects all of
            // LblCode.
            host.Run("select TabCode 1");
            host.Run("click BntSelectAll");
            Assert.EndsWith(" selection=0+" + code.Text.Length, host.Run("show LblCode").TrimEnd());

            ScrollViewer viewer = host.Find<ScrollViewer>("ScrllXaml");
            // Starting from an offset of 0, a delta of -120 scrolls down by 120 and 50 scrolls
            // back up by 50: 0 + 120 - 50 = 70.
            host.Run("wheel ScrllXaml -120");
            host.Run("wheel ScrllXaml 50");
            Assert.Equal(70, viewer.VerticalOffset);
        }

        [Fact]
        public void StartupError_ReachesUnhandledExceptionAndIsReportedOnOneLine()
        {
            // Console.Error is swapped for a StringWriter and restored in finally, so a failing
            // start cannot leave the redirect in place for the later tests.
            TextWriter console = Console.Error;
            StringWriter error = new StringWriter();
            Console.SetError(error);
            TextHost host;
            try
            {
                // 'bad culture' is not a valid culture name, so startup fails. Start still returns
                // a host, and its app has no RootVisual.
                host = TextHost.Start("WorkingGroupDemo", "Culture=bad culture");
            }
            finally
            {
                Console.SetError(console);
            }

            Assert.Null(host.App.RootVisual);
            string report = error.ToString().TrimEnd();
            // The report must be a single line: line breaks in the stack trace appear as the two
            // characters \n, which the last two asserts check.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application ", report);
            Assert.Contains("bad culture", report);
            Assert.DoesNotContain("\n", report);
            Assert.Contains("\\n   at ", report);
        }
    }
}
