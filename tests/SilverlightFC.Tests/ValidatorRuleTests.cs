/*
 * Checks each validator's rule directly, then CompareValidator's parsing by data type and culture.
 * Through the example app it also covers leave and change triggers, message panels and tooltips,
 * ValidatorManager groups, a validator placed in XAML, and wrong setups. Unit checks bind a
 * validator to a bare TextBox through Check. App checks start a text host and assert on the screen
 * text it returns. Setup errors surface either as "unhandled:" lines on the screen or as a
 * validator's ExceptionValidator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Silverlight.FC;
using Xunit;

namespace SilverlightFC.Tests
{
    /// <summary>The validator rules, the triggers and message elements, the manager's groups and the wrong setups.</summary>
    public class ValidatorRuleTests
    {
        /// <summary>
        /// InitValidator runs before Text is set, so Validate reads the box's text at check time,
        /// not at binding time. One validator instance can be checked again and again, each time
        /// against a new box.
        /// </summary>
        private static bool Check(ValidatorBase validator, string text)
        {
            var box = new TextBox();
            validator.InitValidator(box, "");
            box.Text = text;
            return validator.Validate();
        }

        [Fact]
        public void Each_validator_checks_its_rule()
        {
            // The initialValue counts as no value, and text is trimmed first, so " Select " fails
            // like an empty box.
            var required = new RequiredValidator { initialValue = "Select" };
            Assert.False(Check(required, " Select "));
            Assert.False(Check(new RequiredValidator(), "  "));
            Assert.True(Check(required, "x"));

            var range = new RangeValidator { Min = 18, Max = 99 };
            // Both bounds are inclusive. Empty text passes here, which leaves "required" to
            // RequiredValidator, while text that is no number fails.
            Assert.True(Check(range, "18") && Check(range, "99") && Check(range, ""));
            Assert.False(Check(range, "17") || Check(range, "100") || Check(range, "abc"));

            var length = new LengthValidator { MinLength = 3, MaxLength = 5 };
            // Length is measured on the trimmed text: "  ab  " gives 2, below 3, while " abcde "
            // gives 5 and passes. Empty text fails here, unlike RangeValidator.
            Assert.False(Check(length, "  ab  ") || Check(length, "abcdef") || Check(length, ""));
            Assert.True(Check(length, " abcde "));

            var regex = new RegExpresisonValidator { Expression = @"^\d+$" };
            // The pattern is matched against the trimmed text, so " 12 " passes ^\d+$, and empty
            // text passes as with RangeValidator.
            Assert.True(Check(regex, " 12 ") && Check(regex, ""));
            Assert.False(Check(regex, "1a"));

            // A named property that holds null reads as no value.
            required.InitValidator(new Picker(), "Choice");
            // Rebinding the same RequiredValidator with InitValidator replaces its earlier TextBox
            // binding with the Picker's Choice property.
            Assert.False(required.Validate());
        }

        /// <summary>
        /// The subclass exists only to give the validator a string property it can look up by name.
        /// </summary>
        private class Picker : ComboBox
        {
            public string Choice { get; set; }
        }

        [Fact]
        public void CompareValidator_parses_by_DataTye_in_CultureInput_and_applies_its_Operator()
        {
            // ValueToCompare is parsed in es-AR too, so "1.000" is 1000. "1.234,5" is 1234.5 and
            // passes GreaterThan, "999,9" is 999.9 and fails, and "abc" does not parse and fails.
            var money = new CompareValidator { DataTye = CompareDataType.Double, Operator = OperatorCompare.GreaterThan, ValueToCompare = "1.000", CultureInput = "es-AR" };
            Assert.True(Check(money, "1.234,5"));
            Assert.False(Check(money, "999,9") || Check(money, "abc"));

            var date = new CompareValidator { DataTye = CompareDataType.DateTime, Operator = OperatorCompare.LessThanEqual, ValueToCompare = "31.12.2009", CultureInput = "de-DE" };
            // In de-DE, dates read day.month.year, so "1.2.2009" is 1 February 2009, which is not
            // after 31.12.2009; "1.1.2010" is.
            Assert.True(Check(date, "31.12.2009") && Check(date, "1.2.2009"));
            Assert.False(Check(date, "1.1.2010"));

            // DataTypeCheck needs no ValueToCompare and only tests that the text parses as the
            // type, so "4.2" is no Integer.
            var integer = new CompareValidator { DataTye = CompareDataType.Integer, Operator = OperatorCompare.DataTypeCheck };
            Assert.True(Check(integer, "42"));
            Assert.False(Check(integer, "4.2"));

            var same = new CompareValidator { DataTye = CompareDataType.Double, Operator = OperatorCompare.Equal, ValueToCompare = "1", CultureInput = "en-US" };
            // As doubles, "1.0" equals "1" even though the strings differ.
            Assert.True(Check(same, "1.0"));

            // With no DataTye set, "abc" and "abd" are still told apart.
            var text = new CompareValidator { Operator = OperatorCompare.NotEqual, ValueToCompare = "abc" };
            Assert.False(Check(text, "abc"));
            Assert.True(Check(text, "abd"));

            // ControlToCompare, through the example's context.
            var host = ExampleTests.Start();
            host.Run("type txtPassword pw1");
            // Both screens are joined so the assertion holds on whichever command's screen shows
            // the mismatch.
            Assert.Contains("#txtConfirm text=\"pw2\" border=Red/1 tooltip=\"Passwords differ\"", host.Run("type txtConfirm pw2") + host.Run("focus txtPassword"));
            host.Run("key txtConfirm Back");
            host.Run("type txtConfirm 1");
            // After Back and "1" the confirm text is "pw1" again; a line break right after the
            // text shows that the border and tooltip attributes are gone.
            Assert.Contains("#txtConfirm text=\"pw1\"\n", host.Run("focus txtPassword").Replace("\r", ""));
        }

        [Fact]
        public void Behaviortrigger_picks_leave_or_change_and_a_pass_restores_border_and_tooltip()
        {
            // The original border is Gray/2 with the "Your age in years" tooltip; a failure
            // replaces both with Red/1 and the message.
            var host = ExampleTests.Start();
            // txtName validates on leave only, txtAge on every change.
            Assert.Contains("#txtName text=\"(your name)\" caret=0\n", host.Run("focus txtName").Replace("\r", ""));
            string screen = host.Run("focus txtAge").Replace("\r", "");
            Assert.Contains("#txtName text=\"(your name)\" border=Red/1 tooltip=\"Name is required\"", screen);
            Assert.Contains("#errName text=\"Name is required\\n\"\n", screen);
            Assert.Contains("#txtAge text=\"\" caret=0 border=Gray/2 tooltip=\"Your age in years\"", screen);

            // txtAge checks each change, so "1" already fails 18 to 99; adding "9" makes 19, which
            // passes and restores the border, tooltip and collapsed panel.
            Assert.Contains("#txtAge text=\"1\" caret=1 border=Red/1", host.Run("type txtAge 1"));
            screen = host.Run("type txtAge 9");
            Assert.Contains("#txtAge text=\"19\" caret=2 border=Gray/2 tooltip=\"Your age in years\"", screen);
            Assert.Contains("Border #errAge collapsed", screen);

            // Two failing validators of one field: both messages, in the Panel and the tooltip.
            host.Run("type txtUser A");
            screen = host.Run("focus txtPassword").Replace("\r", "");
            // Both failing validators list their messages as TextBlocks in the error panel, in
            // this order.
            Assert.Contains("StackPanel #errUser\n      StackPanel\n        TextBlock text=\"User is 3 to 8 characters\"\n        TextBlock text=\"User is lower-case letters and digits\"", screen);
            host.Run("type txtUser B");
            screen = host.Run("focus txtPassword");
            // A Split length of 2 means the message appears exactly once, so validating "AB" again
            // does not repeat it.
            Assert.Equal(2, screen.Split("TextBlock text=\"User is 3 to 8 characters\"").Length);
        }

        [Fact]
        public void ValidatorManager_validates_all_or_a_group_and_switches_groups_off_and_on_again()
        {
            var host = ExampleTests.Start();
            // Clicking the button validates every group at once, and the form's empty fields make
            // it fail.
            Assert.Contains("#txtStatus text=\"Some fields are invalid\"", host.Run("click btnCheckAll"));
            Assert.True(ValidatorManager.Validate("PERSON"));
            Assert.False(ValidatorManager.Validate("PERSON", false));

            string screen = host.Run("click btnPersonOff");
            // Turning the group off clears its shown errors: no border or tooltip attributes after
            // the name, and errName collapsed.
            Assert.Contains("#txtName text=\"(your name)\"\n", screen.Replace("\r", ""));
            Assert.Contains("#errName text=\"Name is required\\n\" collapsed", screen);
            Assert.Contains("#txtStatus text=\"Person saved\"", host.Run("click btnSave"));

            host.Run("click btnPersonOn");
            Assert.False(ValidatorManager.Validate("Person"));

            // The empty group is validated too (ValidateAlwaysEmptyGroup): a wrong birth date holds Save back.
            host.Run("click btnPersonOff");
            // Save's status differs from "Person saved" here, so the ungrouped birth-date check
            // alone holds it back while Person is off.
            host.Run("type txtBirth 1.1.2010");
            Assert.Contains("#txtStatus text=\"Person checks off\"", host.Run("click btnSave"));

            // Register fails while its fields are empty and succeeds once user, password and a
            // matching confirm are typed.
            Assert.DoesNotContain("Account registered", host.Run("click lnkRegister"));
            host.Run("type txtUser ann");
            host.Run("type txtPassword pw");
            host.Run("type txtConfirm pw");
            Assert.Contains("#txtStatus text=\"Account registered\"", host.Run("click lnkRegister"));

            // A field with no behavior changes only its messages; one that is no Control gets no border.
            var nick = new TextBox { Name = "txtNick" };
            // txtNick gets validators but no behavior, so showing it must not raise an error.
            ValidatorService.SetValidators(nick, new ValidatorCollection { new RequiredValidator { Group = "Nick" } });
            var note = new TextBlock { Name = "txtNote" };
            var notes = new ValidatorCollection { new RequiredValidator { Group = "Nick", ErrorMessage = "Note is required" } };
            // A TextBlock needs PropertyToValidate named on the collection. It gets a tooltip but
            // no border, since it is no Control.
            notes.PropertyToValidate = "Text";
            ValidatorService.Setbehavior(note, new Behaviortrigger());
            ValidatorService.SetValidators(note, notes);
            host.Find<StackPanel>("LayoutRoot").Children.Add(nick);
            host.Find<StackPanel>("LayoutRoot").Children.Add(note);
            Assert.DoesNotContain("unhandled", host.Run("show"));
            // Both fields are empty, so the Nick group fails.
            Assert.False(ValidatorManager.Validate("Nick"));
            Assert.Contains("#txtNote text=\"\" tooltip=\"Note is required\"", host.Run("show txtNote"));
        }

        [Fact]
        public void A_validator_placed_in_XAML_finds_its_control_registers_and_validates_on_layout()
        {
            var host = ExampleTests.Start();
            // Found by name, the XAML validator already points at mskCode, and it passed with no
            // exception before anything was typed.
            var code = host.Find<RegExpresisonValidator>("vldCode");
            Assert.Same(host.Find<MaskEdit>("mskCode"), code.ElementValidator);
            Assert.True(code.IsValidResult);
            Assert.Null(code.ExceptionValidator);

            host.Run("type mskCode ab");
            // "ab" fails the pattern; adding "c123" makes it pass.
            Assert.False(code.Validate());
            host.Run("type mskCode c123");
            Assert.True(code.Validate());
        }

        [Fact]
        public void Wrong_setups_give_their_messages()
        {
            var host = ExampleTests.Start();
            var root = host.Find<StackPanel>("LayoutRoot");
            var noValue = new TextBox();
            ValidatorService.SetValidators(noValue, new ValidatorCollection { new CompareValidator() });
            var button = new Button();
            ValidatorService.SetValidators(button, new ValidatorCollection { new RequiredValidator() });
            root.Children.Add(noValue);
            root.Children.Add(button);
            // Setup errors show as "unhandled:" lines on the screen rather than stopping the host.
            string screen = host.Run("show");
            Assert.Contains("unhandled: Exception: The element for comparison does not contain a valid value.", screen);
            Assert.Contains("unhandled: Exception: ValidatorBase only supports objects inherited from FrameworkElement.", screen);

            var required = new RequiredValidator();
            // With no control passed, InitValidator falls back to ControlToValidate. When neither
            // is given, it stores the error in ExceptionValidator instead of throwing.
            required.InitValidator(null, "Text");
            Assert.Equal("Undefined 'ControlToValidate' / 'PropertyName' Property.", required.ExceptionValidator.Message);
            required = new RequiredValidator { ControlToValidate = "txtName" };
            required.InitValidator(null, "MaxLength");
            // MaxLength exists on the control but is not a string, so it is refused.
            Assert.Equal("Property 'MaxLength' of the control to validate is not of type string.", required.ExceptionValidator.Message);
            required = new RequiredValidator { ControlToValidate = "txtName" };
            required.InitValidator(null, "Nothing");
            Assert.Equal("Property 'Nothing' not found in the control to validate.", required.ExceptionValidator.Message);

            // Without this resource, ValidatorManager cannot find its context on the next click.
            host.App.Resources.Remove("__ValidatorManager.Context");
            Assert.Contains("unhandled: Exception: Validation context not found", host.Run("click btnCheckAll"));
        }
    }
}
