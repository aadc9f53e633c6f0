/*
 * Checks the validators of WorkingGroupDemo, mostly under en-US, by driving it through the text
 * host. Add attaches a ValidatorCollection holding the given validators to an element with
 * ValidatorService.SetValidators, then places the element in the panel of TxtNameG1. Rendered
 * descriptions from host.Run show the border and tooltip of a failed field. Direct reads of
 * BorderBrush, tooltips and Visibility check that the valid look is put back. The last test sends
 * Console.Error to a StringWriter, because the demo writes unhandled exceptions to it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight.Host;
using Silverlight.InputCtrl;
using Xunit;

namespace InputCtrl.Tests
{
    /// <summary>
    /// The validators of WorkingGroupDemo used as a user would; fields the demo lacks are added to
    /// its page, inside its validation context.
    /// </summary>
    public class ValidatorTests
    {
        private static T Add<T>(TextHost host, T element, params IBaseValidator[] validators) where T : FrameworkElement
        {
            ValidatorCollection collection = new ValidatorCollection();
            foreach (IBaseValidator validator in validators)
                collection.Add(validator);
            // The validators are attached before the element joins the panel, which puts it inside
            // the demo's validation context.
            ValidatorService.SetValidators(element, collection);
            ((Panel)host.Find<TextBox>("TxtNameG1").Parent).Children.Add(element);
            return element;
        }

        [Fact]
        public void WorkingGroupDemo_ValidatesOnLeaveShowsTheErrorsAndRestoresTheValidLook()
        {
            TextHost host = TextHost.Start("WorkingGroupDemo", "Culture=en-US");
            TextBox name = host.Find<TextBox>("TxtNameG1");
            Brush border = name.BorderBrush;

            // Focusing the empty name field and then typing elsewhere makes it lose the focus,
            // which validates it.
            host.Run("focus TxtNameG1");
            host.Run("type MaskAgeG2 5");
            // border=Red/1 gives the border colour and thickness, and the tooltip carries the
            // message.
            Assert.Contains("border=Red/1 tooltip=\"The name is required\"", host.Run("show TxtNameG1"));
            Assert.Contains("MsgNameG1 text=\"The name is required\\n\"", host.Run("show MsgNameG1"));

            host.Run("type TxtNameG1 Bob");
            Assert.Contains("tooltip=\"The age must be from 18 to 99\"", host.Run("show MaskAgeG2"));
            // Leaving the filled name puts back the same brush instance it had before, removes the
            // tooltip and collapses the message.
            host.Run("focus TxtMailG1");
            Assert.Same(border, name.BorderBrush);
            Assert.Null(ToolTipService.GetToolTip(name));
            Assert.Equal(Visibility.Collapsed, host.Find<TextBlock>("MsgNameG1").Visibility);
        }

        [Fact]
        public void Behavior_ValidatesOnKeyUpWithItsOwnBorderAndPutsTheOriginalTooltipBack()
        {
            TextHost host = TextHost.Start("WorkingGroupDemo", "Culture=en-US");
            TextBox keyUp = new TextBox { Name = "KeyUp" };
            // OnChanged validates as keys are typed, and Onleave is off. A failed field is drawn
            // with a blue border of thickness 3.
            ValidatorService.Setbehavior(keyUp, new Behaviortrigger { OnChanged = true, Onleave = false, InvalidBorder = new SolidColorBrush(Colors.Blue), InvalidBorderThickness = new Thickness(3) });
            // With initialValue "0", a typed 0 counts as empty for RequiredValidator and is also
            // below 10. Both messages are then joined as "Required; From 10".
            Add(host, keyUp, new RequiredValidator { initialValue = "0", ErrorMessage = "Required" }, new RangeValidator { Min = 10, ErrorMessage = "From 10" });
            TextBox tip = Add(host, new TextBox { Name = "Tip" }, new RequiredValidator { ErrorMessage = "Required" });
            ToolTipService.SetToolTip(tip, "Your name");
            host.Run("show");

            host.Run("type KeyUp 0");
            Assert.Contains("border=Blue/3 tooltip=\"Required; From 10\"", host.Run("show KeyUp"));
            // Back empties the field, which leaves only the Required message.
            host.Run("key KeyUp Back");
            Assert.Contains("tooltip=\"Required\"", host.Run("show KeyUp"));
            host.Run("type KeyUp 12");
            host.Run("focus Tip");
            Assert.Null(ToolTipService.GetToolTip(keyUp));
            host.Run("key Tip Back");
            // A new TextBox had no BorderBrush, so putting the valid look back leaves it null.
            Assert.Null(keyUp.BorderBrush);

            host.Run("focus KeyUp");
            Assert.Contains("tooltip=\"Required\"", host.Run("show Tip"));
            host.Run("type Tip x");
            host.Run("focus KeyUp");
            // Once Tip is valid, its original tooltip "Your name" is put back instead of being
            // cleared.
            Assert.Equal("Your name", ToolTipService.GetToolTip(tip));

            // An element that is not a Control has no border to mark, only the tooltip.
            TextBlock label = new TextBlock { Name = "Label" };
            // PropertyToValidate names the Text property of the TextBlock. The group "Label" lets
            // ValidatorManager.Validate check only this element.
            ValidatorCollection collection = new ValidatorCollection { PropertyToValidate = "Text" };
            collection.Add(new RequiredValidator { ErrorMessage = "Required", Group = "Label" });
            ValidatorService.SetValidators(label, collection);
            ((Panel)keyUp.Parent).Children.Add(label);
            Assert.DoesNotContain("unhandled", host.Run("show"));
            Assert.False(ValidatorManager.Validate("Label"));
            Assert.Contains("tooltip=\"Required\"", host.Run("show Label"));
        }

        [Fact]
        public void ButtonValidator_ClicksOnlyWhenItsGroupOrEveryGroupIsValid()
        {
            TextHost host = TextHost.Start("WorkingGroupDemo", "Culture=en-US");
            int clicks = 0;
            ButtonValidator group = new ButtonValidator { Name = "Group", GroupValidator = "G1" };
            ButtonValidator all = new ButtonValidator { Name = "All", GroupValidator = "G1", ValidateAllGroups = true };
            // Group adds 1 and All adds 10, so a total of 11 means each button fired exactly once.
            group.Click += (s, e) => clicks++;
            all.Click += (s, e) => clicks += 10;
            Panel panel = (Panel)host.Find<TextBox>("TxtNameG1").Parent;
            panel.Children.Add(group);
            panel.Children.Add(all);
            host.Run("show");

            host.Run("click Group");
            Assert.Equal(0, clicks);
            Assert.Contains("tooltip=\"The name is required\"", host.Run("show TxtNameG1"));
            host.Run("type TxtNameG1 Bob");
            host.Run("type TxtMailG1 bob@example.org");
            host.Run("click Group");
            // All fails here because the combo, in another group, still has no selection.
            host.Run("click All");
            Assert.Equal(1, clicks);
            Assert.Contains("tooltip=\"Select an item\"", host.Run("show CboTest"));
            // ChkG2 switches group 2 off, just as ChkG1 switches group 1 off in the demo tests.
            // Selecting item 0 satisfies the combo, so All now clicks.
            host.Run("check ChkG2");
            host.Run("select CboTest 0");
            host.Run("click All");
            Assert.Equal(11, clicks);
        }

        [Fact]
        public void SetupErrors_AreRaisedJoinedOnLoadedAndAMissingContextIsReported()
        {
            TextHost host = TextHost.Start("WorkingGroupDemo", "Culture=en-US");
            // The TextBlock carries two validators. On load, their setup errors are raised
            // together, joined by ';'.
            Add(host, new TextBlock(), new RequiredValidator(), new RangeValidator());
            // The demo reports what reaches its UnhandledException handler on the error output.
            TextWriter console = Console.Error;
            StringWriter report = new StringWriter();
            Console.SetError(report);
            try
            {
                host.Run("show");
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.Contains("Application The Element type is invalid or not exist;The Element type is invalid or not exist ", report.ToString());

            // MaskedEditDemo has no validator context, so validating G1 there throws.
            host = TextHost.Start("MaskedEditDemo");
            Exception error = Assert.Throws<Exception>(() => ValidatorManager.Validate("G1"));
            Assert.Equal("Context of validators won't found", error.Message);
        }
    }
}
