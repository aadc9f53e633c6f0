/*
 * Attaches a client-side script behavior to a TextBox. Each property is stored in the extender
 * base's property bag and sent to the script under its ClientPropertyName. Client state is
 * switched on in the constructor and filled in OnLoad with the target's MaxLength, so the script
 * receives the limit without a separate property. On the server, Length reports the target's
 * current text length with carriage returns removed.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Text;
using System.Globalization;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Registers the behavior script together with the timer script it requires, and limits targets
    /// to TextBox controls.
    /// </summary>
    [ClientScriptResource("AjaxControlToolkit.TextCountBehavior",
        "AjaxControlToolkit.TextCount.TextCountBehavior.js")]
    [Designer(typeof(TextCountDesigner))]
    [TargetControlType(typeof(TextBox))]
    [RequiredScript(typeof(TimerScript))]
    public class TextCountExtender : ExtenderControlBase
    {
        public TextCountExtender()
        {
            // OnLoad writes ClientState on every load, which requires client state to be enabled.
            EnableClientState = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // FindControl resolves TargetControlID within the extender's naming container. A
            // missing target gives a NullReferenceException and a non-TextBox an
            // InvalidCastException. MaxLength is formatted with the invariant culture, so 200
            // becomes "200" and 0, the TextBox value for no limit, becomes "0".
            string valueMaxlength = ((TextBox)this.FindControl(TargetControlID)).MaxLength.ToString(CultureInfo.InvariantCulture);
            // Reassigned from the current MaxLength on each load, before base.OnLoad runs.
            ClientState = valueMaxlength;
            base.OnLoad(e);
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        [ClientPropertyName("countControlID")]
        [IDReferenceProperty(typeof(WebControl))]
        public string CountControlID
        {
            get { return GetPropertyValue("CountControlID", ""); }
            set { SetPropertyValue("CountControlID", value); }
        }

        [DefaultValue("Count: {0} Remaining chars: {1} Maximum length: {2}")]
        [ExtenderControlProperty]
        [ClientPropertyName("displayFormat")]
        public string DisplayFormat
        {
            // {0}, {1} and {2} are composite-format placeholders, and the default text labels them
            // count, remaining and maximum. No server code here fills them in.
            get { return GetPropertyValue("DisplayFormat", "Count: {0} Remaining chars: {1} Maximum length: {2}"); }
            set { SetPropertyValue("DisplayFormat", value); }
        }

        [DefaultValue("Maximum length is {2}!")]
        [ExtenderControlProperty]
        [ClientPropertyName("alertText")]
        public string AlertText
        {
            // The default uses only {2}, the same index that DisplayFormat labels as maximum
            // length.
            get { return GetPropertyValue("AlertText", "Maximum length is {2}!"); }
            set { SetPropertyValue("AlertText", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        [ClientPropertyName("showAlert")]
        public bool ShowAlert
        {
            get { return GetPropertyValue("ShowAlert", false); }
            set { SetPropertyValue("ShowAlert", value); }
        }

        [DefaultValue(true)]
        [ExtenderControlProperty]
        [ClientPropertyName("allowOverWriteMode")]
        public bool AllowOverWriteMode
        {
            // From here on the property-bag keys start in lower case. A key only has to match
            // between its own getter and setter.
            get { return GetPropertyValue("allowOverWriteMode", true); }
            set { SetPropertyValue("allowOverWriteMode", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        [ClientPropertyName("modeOverWrite")]
        public bool ModeOverWrite
        {
            get { return GetPropertyValue("modeOverWrite", false); }
            set { SetPropertyValue("modeOverWrite", value); }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        [ClientPropertyName("indicatorKeyboardControlID")]
        [IDReferenceProperty(typeof(WebControl))]
        public string IndicatorKeyboardControlID
        {
            get { return GetPropertyValue("indicatorKeyboardControlID", ""); }
            set { SetPropertyValue("indicatorKeyboardControlID", value); }
        }

        [ExtenderControlProperty]
        [DefaultValue("Insert")]
        [ClientPropertyName("insertText")]
        public string InsertText
        {
            get { return GetPropertyValue("insertText", "Insert"); }
            set { SetPropertyValue("insertText", value); }
        }

        [DefaultValue("Overwrite")]
        [ExtenderControlProperty]
        [ClientPropertyName("overwriteText")]
        public string OverwriteText
        {
            get { return GetPropertyValue("overwriteText", "Overwrite"); }
            set { SetPropertyValue("overwriteText", value); }
        }

        [DefaultValue("Keyboard Mode: {3}")]
        [ExtenderControlProperty]
        [ClientPropertyName("displayKeyboardMode")]
        public string DisplayKeyboardMode
        {
            // Uses a fourth placeholder, {3}, which the default labels as the keyboard mode.
            get { return GetPropertyValue("displayKeyboardMode", "Keyboard Mode: {3}"); }
            set { SetPropertyValue("displayKeyboardMode", value); }
        }

        [DefaultValue("Your browser security settings don't permit the automatic execution of paste operations. Please use the keyboard shortcut Ctrl+V instead.")]
        [ExtenderControlProperty]
        [ClientPropertyName("clipboardText")]
        public string ClipboardText
        {
            get { return GetPropertyValue("clipboardText", "Your browser security settings don't permit the automatic execution of paste operations. Please use the keyboard shortcut Ctrl+V instead."); }
            set { SetPropertyValue("clipboardText", value); }
        }

        /// <summary>
        /// Reads the target TextBox on every call, so it reflects the text as it stands, including
        /// posted changes once they are loaded.
        /// </summary>
        public long Length
        {
            get
            {
                // Trim the text. 
                TextBox target = (TextBox)this.FindControl(this.TargetControlID);
                StringBuilder trimmedText = new StringBuilder(target.Text);
                // Removing each carriage return makes a CRLF line break count as one character.
                // Example: "ab", CRLF, "cd" counts 5 instead of 6.
                trimmedText.Replace("\r", "");
                return trimmedText.ToString().Length;
            }
        }
    }
}
