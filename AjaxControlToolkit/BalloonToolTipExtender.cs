/*
 * Declares a server-side extender that attaches a balloon tooltip to any control, plus a designer
 * for it. Each public property wraps the base class's property store. It reads by key with a
 * fallback default, writes by the same key, and is marked ExtenderControlProperty so its value
 * goes to the client behavior. The class holds no display logic. Showing, timing and scrolling
 * live in the client scripts that the class attributes register, including the Marquee behavior
 * script.
 */
using System;
using System.Web.UI;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI.WebControls;
using AjaxControlToolkit.Design;


namespace AjaxControlToolkit
{
    /// <summary>
    /// These attributes wire the extender to its designer, toolbox entry, client scripts and
    /// stylesheet. The Marquee script comes in twice: through RequiredScript(typeof(Marquee)) and
    /// through a second ClientScriptResource entry under the balloon behavior's type name.
    /// </summary>
    [Designer(typeof(BalloonToolTipDesigner))]
    [ToolboxBitmap(typeof(BalloonToolTipExtender), "BalloonToolTip.BallonToolTipExtender.ico")]
    [ToolboxData("<{0}:BalloonToolTipExtender runat=server></{0}:BalloonToolTipExtender>")]
    [ClientScriptResource("AjaxControlToolkit.BalloonToolTipBehavior", "AjaxControlToolkit.BalloonToolTip.BalloonToolTipBehavior.js")]
    [RequiredScript(typeof(Marquee))]
    [ClientScriptResource("AjaxControlToolkit.BalloonToolTipBehavior", "AjaxControlToolkit.Marquee.MarqueeBehavior.js")]
    [RequiredScript(typeof(TimerScript))]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientCssResource("AjaxControlToolkit.BalloonToolTip.BalloonToolTip.css")]
    [TargetControlType(typeof(System.Web.UI.Control))]
    public class BalloonToolTipExtender : ExtenderControlBase
    {
        /// <summary>
        /// Each getter's fallback equals its DefaultValue attribute (here the empty string).
        /// Designers compare against that attribute to decide whether to persist a value, so the
        /// two should change together for every property below.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlProperty]
        public String BalloonText
        {
            get { return this.GetPropertyValue<string>("BalloonText", ""); }
            // One assignment writes the same value under two keys, BalloonText and
            // BalloonHideInfo. This class has no public property for BalloonHideInfo, and this
            // setter is the only place here that writes it.
            set
            {
                SetPropertyValue<String>("BalloonText", value);
                SetPropertyValue<String>("BalloonHideInfo", value);
            }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        public String BalloonHead
        {
            get { return GetPropertyValue<String>("BalloonHead", ""); }
            set { SetPropertyValue<String>("BalloonHead", value); }
        }


        [DefaultValue(BalloonTextStyle.Normal)]
        [ExtenderControlProperty]
        public BalloonTextStyle ShowStyle
        {
            get { return GetPropertyValue<BalloonTextStyle>("ShowStyle", BalloonTextStyle.Normal); }
            set { SetPropertyValue<BalloonTextStyle>("ShowStyle", value); }
        }

        /// <summary>
        /// With nothing set, the getter returns BelowRight, matching the attribute.
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(BalloonPreferencePos.BelowRight)]
        public BalloonPreferencePos PreferencePosition
        {
            get { return GetPropertyValue<BalloonPreferencePos>("PreferencePosition", BalloonPreferencePos.BelowRight); }
            set { SetPropertyValue<BalloonPreferencePos>("PreferencePosition", value); }
        }

        /// <summary>
        /// Width and the other int settings below are stored exactly as given. No range check
        /// happens here, so zero or negative values pass through unchanged.
        /// </summary>
        [DefaultValue(180)]
        [ExtenderControlProperty]
        public int Width
        {
            get { return GetPropertyValue<int>("Width", 180); }
            set { SetPropertyValue<int>("Width", value); }
        }

        /// <summary>
        /// The getter and setter share the key "ScroolHeight". If one key string changed without
        /// the other, reads would keep returning the default 50.
        /// </summary>
        [DefaultValue(50)]
        [ExtenderControlProperty]
        public int ScroolHeight
        {
            get { return GetPropertyValue<int>("ScroolHeight", 50); }
            set { SetPropertyValue<int>("ScroolHeight", value); }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        public String CssText
        {
            get { return GetPropertyValue<String>("CssText", ""); }
            set { SetPropertyValue<String>("CssText", value); }
        }

        [DefaultValue("")]
        [ExtenderControlProperty]
        public String CssHead
        {
            get { return GetPropertyValue<String>("CssHead", ""); }
            set { SetPropertyValue<String>("CssHead", value); }
        }

        /// <summary>
        /// The defaults of 100 and 5 for ScrollDelay and ScrollAmount match the same-named
        /// properties on MarqueeExtender.
        /// </summary>
        [DefaultValue(100)]
        [ExtenderControlProperty]
        public int ScrollDelay
        {
            get { return GetPropertyValue<int>("ScrollDelay", 100); }
            set { SetPropertyValue<int>("ScrollDelay", value); }
        }

        [DefaultValue(5)]
        [ExtenderControlProperty]
        public int ScrollAmount
        {
            get { return GetPropertyValue<int>("ScrollAmount", 5); }
            set { SetPropertyValue<int>("ScrollAmount", value); }
        }

        /// <summary>
        /// This reuses the MarqueeAlign enum from the marquee code and defaults to left.
        /// </summary>
        [DefaultValue(MarqueeAlign.left)]
        [ExtenderControlProperty]
        public MarqueeAlign ScrollAlign
        {
            get { return GetPropertyValue<MarqueeAlign>("ScrollAlign", MarqueeAlign.left); }
            set { SetPropertyValue<MarqueeAlign>("ScrollAlign", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool ScrolPauseHover
        {
            get { return GetPropertyValue<bool>("ScrolPauseHover", false); }
            set { SetPropertyValue<bool>("ScrolPauseHover", value); }
        }

        [DefaultValue(5)]
        [ExtenderControlProperty]
        public int TargetOffsetLeft
        {
            get { return GetPropertyValue<int>("TargetOffsetLeft", 5); }
            set { SetPropertyValue<int>("TargetOffsetLeft", value); }
        }

        [DefaultValue(5)]
        [ExtenderControlProperty]
        public int TargetOffsetTop
        {
            get { return GetPropertyValue<int>("TargetOffsetTop", 5); }
            set { SetPropertyValue<int>("TargetOffsetTop", value); }
        }

        [DefaultValue(BalloonStartStyle.OnHover)]
        [ExtenderControlProperty]
        public BalloonStartStyle StartStyle
        {
            get { return GetPropertyValue<BalloonStartStyle>("StartStyle", BalloonStartStyle.OnHover); }
            set { SetPropertyValue<BalloonStartStyle>("StartStyle", value); }
        }

        /// <summary>
        /// HideAfter defaults to 0 and DelayStart to 500. Both are plain ints with no validation
        /// here.
        /// </summary>
        [DefaultValue(0)]
        [ExtenderControlProperty]
        public int HideAfter
        {
            get { return GetPropertyValue<int>("HideAfter", 0); }
            set { SetPropertyValue<int>("HideAfter", value); }
        }

        [DefaultValue(500)]
        [ExtenderControlProperty]
        public int DelayStart
        {
            get { return GetPropertyValue<int>("DelayStart", 500); }
            set { SetPropertyValue<int>("DelayStart", value); }
        }

        /// <summary>
        /// ControlIDConverter gives the designer a drop-down of control IDs, and
        /// IDReferenceProperty marks the value as the ID of a WebControl. The default empty string
        /// means no ID has been set.
        /// </summary>
        [DefaultValue("")]
        [IDReferenceProperty(typeof(WebControl))]
        [TypeConverter(typeof(ControlIDConverter))]
        [ExtenderControlProperty]
        public string TriggerControlID
        {
            get { return GetPropertyValue<string>("TriggerControlID", ""); }
            set { SetPropertyValue<string>("TriggerControlID", value); }
        }

        /// <summary>
        /// ButtonClose, ButtonPause, PauseHover and ButtonDirection are independent flags that all
        /// default to false.
        /// </summary>
        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool ButtonClose
        {
            get { return GetPropertyValue<bool>("ButtonClose", false); }
            set { SetPropertyValue<bool>("ButtonClose", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool ButtonPause
        {
            get { return GetPropertyValue<bool>("ButtonPause", false); }
            set { SetPropertyValue<bool>("ButtonPause", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool PauseHover
        {
            get { return GetPropertyValue<bool>("PauseHover", false); }
            set { SetPropertyValue<bool>("PauseHover", value); }
        }

        [DefaultValue(false)]
        [ExtenderControlProperty]
        public bool ButtonDirection
        {
            get { return GetPropertyValue<bool>("ButtonDirection", false); }
            set { SetPropertyValue<bool>("ButtonDirection", value); }
        }

        /// <summary>
        /// The property shares its name with its enum type. C#'s rule for a member named like its
        /// type still resolves BalloonIcon.None to the enum member; the same applies to
        /// BalloonColor below.
        /// </summary>
        [DefaultValue(BalloonIcon.None)]
        [ExtenderControlProperty]
        public BalloonIcon BalloonIcon
        {
            get { return GetPropertyValue<BalloonIcon>("BalloonIcon", BalloonIcon.None); }
            set { SetPropertyValue<BalloonIcon>("BalloonIcon", value); }
        }

        [DefaultValue(BalloonColor.Blue)]
        [ExtenderControlProperty]
        public BalloonColor BalloonColor
        {
            get { return GetPropertyValue<BalloonColor>("BalloonColor", BalloonColor.Blue); }
            set { SetPropertyValue<BalloonColor>("BalloonColor", value); }
        }
    }

    /// <summary>
    /// The body is empty, so all design-time behavior comes from the generic base bound to
    /// BalloonToolTipExtender, which the Designer attribute on the extender points to.
    /// </summary>
    public class BalloonToolTipDesigner : ExtenderControlBaseDesigner<BalloonToolTipExtender>
    {
    }
}
