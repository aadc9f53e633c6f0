/*
 * Supplies the design-time and server-side parts of a scrolling marquee. A string converter
 * offers, as suggestions, the IDs of button controls found in the design container. An extender
 * carries marquee settings to its client behavior. Most extender properties read and write keyed
 * values in the base property store with a fallback default. Status instead lives in the
 * ClientState string: the constructor clears that state and enables it, the first read seeds it
 * with Started, and every later read parses whatever string the state holds as a MarqueeStatus
 * name.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Collections;
using AjaxControlToolkit.Design;

namespace AjaxControlToolkit
{
    /// <summary>
    /// The converter accepts free text and also suggests the IDs of Button, LinkButton and
    /// ImageButton controls in the design container.
    /// </summary>
    public class MarqueeTypeConvert : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning false means the list is not exclusive, so a typed value that is not in it is
        /// still accepted.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        /// <summary>
        /// This returns null, meaning no suggestion list, when there is no context or no container
        /// to search.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Container == null)
            {
                return null;
            }
            object[] controls = GetControls(context.Container);
            if (controls != null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(controls);
            }
            return null;
        }
        /// <summary>
        /// The method walks each component in the container. It keeps controls that are not the
        /// Page, have a non-empty ID and pass IncludeControl. It then sorts the IDs with
        /// Comparer.Default, which compares strings by current culture, so "btnStop","btnGo" become
        /// "btnGo","btnStop". The result is never null; with no matches it is an empty array.
        /// </summary>
        private static object[] GetControls(System.ComponentModel.IContainer container)
        {
            ArrayList list = new ArrayList();
            foreach (IComponent component in container.Components)
            {
                Control serverControl = component as Control;
                // ID is checked for null before its Length is read, so controls without an ID are
                // skipped without throwing.
                if ((((serverControl != null) && !(serverControl is System.Web.UI.Page)) && ((serverControl.ID != null) && (serverControl.ID.Length != 0))) && IncludeControl(serverControl))
                {
                    list.Add(serverControl.ID);
                }

            }
            list.Sort(Comparer.Default);
            return list.ToArray();
        }

        /// <summary>
        /// IsInstanceOfType also matches subclasses, so controls derived from these three button
        /// types count too. Every other control returns false.
        /// </summary>
        private static bool IncludeControl(Control serverControl)
        {
            bool isButton = false;
            if (typeof(Button).IsInstanceOfType(serverControl)
                || typeof(LinkButton).IsInstanceOfType(serverControl)
                || typeof(ImageButton).IsInstanceOfType(serverControl)
                )
            {
                isButton = true;
            }
            return isButton;
        }
    }



    /// <summary>
    /// ToolboxItem(false) keeps this extender out of the toolbox, and TargetControlType restricts
    /// its targets to Marquee controls.
    /// </summary>
    [Designer(typeof(MarqueeDesigner))]
    [ToolboxItem(false)]
    [ClientScriptResource("AjaxControlToolkit.MarqueeBehavior", "AjaxControlToolkit.Marquee.MarqueeBehavior.js")]
    [RequiredScript(typeof(TimerScript))]
    [TargetControlType(typeof(Marquee))]
    public class MarqueeExtender : ExtenderControlBase
    {
        /// <summary>
        /// ClientState starts null, so the first Status read takes the null branch and seeds the
        /// state with "Started".
        /// </summary>
        public MarqueeExtender()
        {
            ClientState = null;
            EnableClientState = true;
        }
        /// <summary>
        /// The command properties and CallbackID hold WebControl IDs marked with
        /// IDReferenceProperty. The empty-string default means no control is referenced.
        /// </summary>
        [DefaultValue("")]
        [IDReferenceProperty(typeof(WebControl))]
        [ExtenderControlProperty]
        public string MarqueePauseCommand
        {
            get { return this.GetPropertyValue<string>("MarqueePauseCommand", ""); }
            set { this.SetPropertyValue<string>("MarqueePauseCommand", value); }
        }

        [ExtenderControlProperty]
        [DefaultValue("")]
        [IDReferenceProperty(typeof(WebControl))]
        public string MarqueeStopCommand
        {
            get { return this.GetPropertyValue<string>("MarqueeStopCommand", ""); }
            set { this.SetPropertyValue<string>("MarqueeStopCommand", value); }
        }

        [ExtenderControlProperty]
        [IDReferenceProperty(typeof(WebControl))]
        [DefaultValue("")]
        public string MarqueeStartCommand
        {
            get { return this.GetPropertyValue<string>("MarqueeStartCommand", ""); }
            set { this.SetPropertyValue<string>("MarqueeStartCommand", value); }
        }

        [IDReferenceProperty(typeof(WebControl))]
        [ExtenderControlProperty]
        [DefaultValue("")]
        public string CallbackID
        {
            // string.Empty equals "", so this fallback still matches the DefaultValue attribute.
            get { return this.GetPropertyValue<string>("CallbackID", string.Empty); }
            set { this.SetPropertyValue<string>("CallbackID", value); }
        }

        [DefaultValue(MarqueeAlign.left)]
        [ExtenderControlProperty]
        public MarqueeAlign TextAlign
        {
            get { return this.GetPropertyValue<MarqueeAlign>("TextAlign", MarqueeAlign.left); }
            set { this.SetPropertyValue<MarqueeAlign>("TextAlign", value); }
        }

        /// <summary>
        /// Text is marked RequiredProperty, so it is expected to be set. No other check on its
        /// value happens here.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlProperty]
        [RequiredProperty]
        public string Text
        {
            get { return this.GetPropertyValue<string>("Text", ""); }
            set { this.SetPropertyValue<string>("Text", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool PostBackLoopAtEnd
        {
            get { return this.GetPropertyValue<bool>("PostBackLoopAtEnd", false); }
            set { this.SetPropertyValue<bool>("PostBackLoopAtEnd", value); }
        }

        /// <summary>
        /// The handler text is stored as given; nothing here checks that it names a real client
        /// function.
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        public string OnClientLoopAtEnd
        {
            get { return this.GetPropertyValue<string>("OnClientLoopAtEnd", ""); }
            set { this.SetPropertyValue<string>("OnClientLoopAtEnd", value); }
        }

        [ExtenderControlProperty]
        [DefaultValue(false)]
        public bool PostBackStatusChanged
        {
            get { return this.GetPropertyValue<bool>("PostBackStatusChanged", false); }
            set { this.SetPropertyValue<bool>("PostBackStatusChanged", value); }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        public string OnClientStatusChanged
        {
            get { return this.GetPropertyValue<string>("OnClientStatusChanged", ""); }
            set { this.SetPropertyValue<string>("OnClientStatusChanged", value); }
        }

        [ExtenderControlProperty]
        [DefaultValue(false)]
        public bool HideStop
        {
            get { return this.GetPropertyValue<bool>("HideStop", false); }
            set { this.SetPropertyValue<bool>("HideStop", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool PauseHover
        {
            get { return this.GetPropertyValue<bool>("PauseHover", false); }
            set { this.SetPropertyValue<bool>("PauseHover", value); }
        }

        /// <summary>
        /// The key "Paddind" is spelled the same in the getter and setter. Both must stay in step
        /// or reads fall back to 0.
        /// </summary>
        [DefaultValue(0)]
        [ExtenderControlProperty]
        public int Paddind
        {
            get { return this.GetPropertyValue<int>("Paddind", 0); }
            set { this.SetPropertyValue<int>("Paddind", value); }
        }

        [DefaultValue(100)]
        [ExtenderControlProperty]
        public int ScrollDelay
        {
            get { return this.GetPropertyValue<int>("ScrollDelay", 100); }
            set { this.SetPropertyValue<int>("ScrollDelay", value); }
        }

        [DefaultValue(5)]
        [ExtenderControlProperty]
        public int ScrollAmount
        {
            get { return this.GetPropertyValue<int>("ScrollAmount", 5); }
            set { this.SetPropertyValue<int>("ScrollAmount", value); }
        }
        [DefaultValue(0)]
        [ExtenderControlProperty]
        public int DelayStart
        {
            get { return this.GetPropertyValue<int>("DelayStart", 0); }
            set { this.SetPropertyValue<int>("DelayStart", value); }
        }

        /// <summary>
        /// Loop defaults to -1 and is stored as given, without a range check.
        /// </summary>
        [DefaultValue(-1)]
        [ExtenderControlProperty]
        public int Loop
        {
            get { return this.GetPropertyValue<int>("Loop", -1); }
            set { this.SetPropertyValue<int>("Loop", value); }
        }

        [DefaultValue(MarqueeDirection.left)]
        [ExtenderControlProperty]
        public MarqueeDirection Direction
        {
            // The type argument is inferred from the MarqueeDirection.left default, so this
            // behaves like the explicitly typed calls elsewhere.
            get { return this.GetPropertyValue("Direction", MarqueeDirection.left); }
            set { this.SetPropertyValue("Direction", value); }
        }

        [DefaultValue(MarqueeStatus.Started)]
        [ExtenderControlProperty]
        public MarqueeStatus Status
        {
            get
            {
                // Status is read from ClientState rather than the property store, so its value is
                // whatever string that state holds.
                string status = this.ClientState;
                // A null state is replaced with "Started" and written back, so later reads see a
                // stored value instead of seeding it again.
                if (status == null)
                {
                    status = MarqueeStatus.Started.ToString();
                    this.ClientState = MarqueeStatus.Started.ToString();
                }
                // Enum.Parse here is case-sensitive and throws ArgumentException for a string that
                // is not a member name or number, such as an empty state. A numeric string such as
                // "0" parses to that underlying value.
                return (MarqueeStatus)Enum.Parse(typeof(MarqueeStatus), status);
            }
            // The setter stores the member name, for example Started becomes "Started", which is
            // the form the getter parses back.
            set { this.ClientState = ((Enum)value).ToString(); }

        }
    }
}
