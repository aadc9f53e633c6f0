/*
 * Renders text inside a clipped wrapper div that holds a scroll div and a text span, and keeps
 * nearly all of its settings on a MarqueeExtender child rather than in fields of its own. Each
 * forwarding property first calls EnsureChildControls, so CreateChildControls has built the
 * extender before it is read or written. Outside design mode the extender joins the control tree
 * and is rendered right after the markup. On load, a postback whose event target is this control's
 * ClientID carries a status in the event argument; it updates Status and then raises the status
 * and loop events as the two postback flags allow. Start and Stop change Status from server code
 * and raise the same events directly.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.ComponentModel;
using System.Web.UI.WebControls.WebParts;
using System.Drawing.Design;
using System.Drawing;


namespace AjaxControlToolkit
{
    /// <summary>
    /// When the control is dropped from the toolbox, ASP.NET replaces {0} in this markup with the
    /// page's tag prefix for the control.
    /// </summary>
    [ToolboxData("<{0}:Marquee runat=server></{0}:Marquee>")]
    [ToolboxBitmap(typeof(Marquee), "Marquee.Marquee.ico")]

    public class Marquee : WebControl
    {
        //*************** Event API ***************************************
        private static readonly object LoopChange = new object();
        /// <summary>
        /// Handlers are kept in the control's EventHandlerList under the static LoopChange key
        /// rather than in a delegate field, so adding and removing go through that list.
        /// </summary>
        [Category("Marquee"),
         Description("Event trigger when finished loop")]
        public event MarqueeLoopEventHandler StopLoop
        {
            add { Events.AddHandler(LoopChange, value); }
            remove { Events.RemoveHandler(LoopChange, value); }
        }
        /// <summary>
        /// Looks the handler up by the same static key that StopLoop uses. The local variable
        /// shadows the key's name, so the key is reached as Marquee.LoopChange. Does nothing when
        /// no handler is attached.
        /// </summary>
        protected virtual void OnEndLoop(System.EventArgs e)
        {
            MarqueeLoopEventHandler LoopChange = (MarqueeLoopEventHandler)Events[Marquee.LoopChange];
            if (LoopChange != null)
                LoopChange(this, e);
        }

        //**************** Change Status

        private static readonly object StaChange = new object();
        /// <summary>
        /// Uses its own static key, StaChange, so this event's handlers are added, removed and
        /// raised apart from the loop handlers.
        /// </summary>
        [Category("Marquee"),
         Description("Event trigger when status change")]
        public event MarqueeChangeEventHandler StatusChange
        {
            add { Events.AddHandler(StaChange, value); }
            remove { Events.RemoveHandler(StaChange, value); }
        }
        /// <summary>
        /// Raises StatusChange with the caller's args and is silent when nobody subscribed. OnLoad,
        /// Start and Stop call it, each only when AutopostBackStatusChaned is on.
        /// </summary>
        protected virtual void OnChangeStatus(MarqueeStatusChangeEventArgs  e)
        {
            MarqueeChangeEventHandler ChangeSta = (MarqueeChangeEventHandler)Events[Marquee.StaChange];
            if (ChangeSta != null)
                ChangeSta(this, e);
        }

        //*************** Load_Handling *********************************
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // CreateChildControls must have run before _extender is touched, otherwise the next
            // line would dereference null.
            EnsureChildControls();
            // UniqueID depends on the naming container, so it is copied to the extender again
            // here, after the control is in the page tree, rather than only when the ID setter
            // ran.
            _extender.CallbackID = this.UniqueID;
            // __EVENTTARGET and __EVENTARGUMENT are the hidden form fields ASP.NET postbacks use.
            // The postback is handled here only when the target equals this control's ClientID.
            _EventTarget = this.Page.Request.Form["__EVENTTARGET"];
            if (_EventTarget == this.ClientID)
            {
                // The field belongs to this control, so it is held per request.
                _EventTarget = null;
                string evArgs = this.Page.Request.Form["__EVENTARGUMENT"];
                // An absent or empty argument leaves Status alone and raises no event.
                if (evArgs != null && evArgs.Length > 0)
                {
                    // Enum.Parse accepts a member name such as Started or a number such as 2. An
                    // unknown name throws ArgumentException, while an undefined number like 7 is
                    // accepted as a value outside the named members.
                    MarqueeStatus StatusSelected = (MarqueeStatus)System.Enum.Parse(typeof(MarqueeStatus), evArgs);
                    if (StatusSelected != this.Status)
                    {
                        this.Status = StatusSelected;
                    }
                    // Fires whenever the flag is on, even if the posted status equals the current
                    // one. Start and Stop, by contrast, compare old and new status first.
                    if (this.AutopostBackStatusChaned)
                    {
                        OnChangeStatus(new MarqueeStatusChangeEventArgs(StatusSelected));
                    }
                    // Does not depend on the posted value, so one postback can raise both events,
                    // status first and loop second.
                    if (this.AutopostBackLoopAtEnd)
                    {
                        OnEndLoop(new System.EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Set in OnLoad from the posted event target, and reset to null once that target turns out
        /// to be this control.
        /// </summary>
        private string _EventTarget = null;
        
        //****************** Property API ******************************************

        public override string ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                // Setting the ID also renames and retargets the extender, so the extender follows
                // the control whenever its ID changes.
                base.ID = value;
                EnsureChildControls();
                // Example: a control whose ClientID is Marquee1 gets an extender with ID
                // Marquee1_MarqueeExtender that targets Marquee1. ClientID is read at assignment
                // time.
                _extender.ID = base.ClientID + "_MarqueeExtender";
                _extender.TargetControlID = this.ID;
                _extender.CallbackID = this.UniqueID;
            }
        }

        /// <summary>
        /// Hidden from the property grid and read-only. It returns the extender's BehaviorID and
        /// creates the extender first if needed.
        /// </summary>
        [Browsable(false)]
        public string BehaviorID
        {
            get
            {
                EnsureChildControls();
                return _extender.BehaviorID;
            }
        }

        //******************* TextEditor & Formating Behavior ***************
        [DefaultValue(""), TypeConverter(typeof(MarqueeTypeConvert)), Category("Marquee"), Description("Target control trigger Start command")]
        public string MarqueeStartCommand
        {
            // Like every forwarding property below, the getter and setter call EnsureChildControls
            // first, because _extender is null until CreateChildControls runs.
            get
            {
                EnsureChildControls();
                return _extender.MarqueeStartCommand;
            }
            set
            {
                EnsureChildControls();
                _extender.MarqueeStartCommand = value;
            }
        }

        /// <summary>
        /// Same pattern as MarqueeStartCommand. The value is handed to the extender unchanged, and
        /// MarqueeTypeConvert applies only at design time in the property grid.
        /// </summary>
        [DefaultValue(""), TypeConverter(typeof(MarqueeTypeConvert)), Category("Marquee"), Description("Target control trigger Pause command")]
        public string MarqueePauseCommand
        {
            get
            {
                EnsureChildControls();
                return _extender.MarqueePauseCommand;
            }
            set
            {
                EnsureChildControls();
                _extender.MarqueePauseCommand = value;
            }
        }

        [DefaultValue(""), TypeConverter(typeof(MarqueeTypeConvert)), Category("Marquee"), Description("Target control trigger Stop command")]
        public string MarqueeStopCommand
        {
            get
            {
                EnsureChildControls();
                return _extender.MarqueeStopCommand;
            }
            set
            {
                EnsureChildControls();
                _extender.MarqueeStopCommand = value;
            }
        }

        /// <summary>
        /// Created in CreateChildControls. Every forwarding property reads and writes this object,
        /// so values set on the control live on the extender, not on the control itself.
        /// </summary>
        private AjaxControlToolkit.MarqueeExtender _extender;

        //------------------------------Post Back---------------

            //Loop

        [DefaultValue(false), Category("Marquee"), Description("Do Postback when finished Loop")]
        public bool AutopostBackLoopAtEnd
        {
            // Stored on the extender as PostBackLoopAtEnd. On the server it decides whether OnLoad
            // and Stop raise StopLoop.
            get
            {
                EnsureChildControls();
                return _extender.PostBackLoopAtEnd;
            }
            set
            {
                EnsureChildControls();
                _extender.PostBackLoopAtEnd = value;
            }
        }

        [DefaultValue(""), Category("Marquee"), Description("Client script trigger when finished on each Loop")]
        public string FunctionLoopAtEnd
        {
            // Stored on the extender as OnClientLoopAtEnd. The server code here only passes the
            // string along and never runs it.
            get
            {
                EnsureChildControls();
                return _extender.OnClientLoopAtEnd;
            }
            set
            {
                EnsureChildControls();
                _extender.OnClientLoopAtEnd = value;
                
            }
        }

            //Change Status

        [DefaultValue(""), Category("Marquee"), Description("Client script trigger when the status change")]
        public string FunctionStatusChanged
        {
            // Stored on the extender as OnClientStatusChanged and, like FunctionLoopAtEnd, never
            // run on the server.
            get
            {
                EnsureChildControls();
                return _extender.OnClientStatusChanged;
            }
            set
            {
                EnsureChildControls();
                _extender.OnClientStatusChanged = value;
            }
        }

        [DefaultValue(false), Category("Marquee"), Description("Do Postback when the status change")]
        public bool AutopostBackStatusChaned
        {
            // Stored on the extender as PostBackStatusChanged. On the server it gates StatusChange
            // in OnLoad, Start and Stop.
            get
            {
                EnsureChildControls();
                return _extender.PostBackStatusChanged;
            }
            set
            {
                EnsureChildControls();
                _extender.PostBackStatusChanged = value;
            }
        }

            //-------------------------------------------------------
        //******************* Formating Behavior ***************
        public override Unit Height
        { 
            // An unset height is Unit.Empty, whose text is empty; it reads back as 20 pixels, so
            // callers never get an empty height.
            get 
            {
                if (base.Height.ToString() == "")
                {
                    return new Unit(20);
                }
                else
                    return base.Height;
            }
            // The checks run in order: a percent value is rejected, an empty value becomes 20px,
            // the padding floor is applied, and only then is the result required to be above zero.
            set 
            {
                // A percent height such as 50% throws ArgumentException. Other units, such as em,
                // pass this check.
                if (value.ToString().EndsWith("%"))
                {
                    throw new System.ArgumentException("Height must have a value Unit px");
                }
                if (value.ToString() == "")
                {
                    value = new Unit(20);
                }
                // The floor is three times the padding; with Paddind 4 any height under 12 becomes
                // 12.
                int minSize = this.Paddind * 3;
                // Paddind is read at assignment time. If markup sets Height before Paddind, the
                // floor uses the padding in effect then, and a later Paddind change does not
                // re-check the height.
                if (value.Value < minSize)
                {
                    value = new Unit(minSize);
                }
                // A positive Paddind already lifts the value above zero, so this throw is reached
                // only when Paddind is zero or negative. Example: Paddind 0 and height -5 becomes
                // 0 and throws.
                if (value.Value <= 0)
                {
                    throw new System.ArgumentException("Height must have a value > 0");
                }
                base.Height = value; 
            }
        }

        public override Unit Width
        {
            get
            {
                // An unset width reads back as 150 pixels.
                if (base.Width.ToString() == "")
                {
                    return new Unit(150);
                }
                else
                    return base.Width;
            }
            // Unlike Height, a percent width is not rejected. The floor test uses
            // less-than-or-equal, so a width equal to the floor is simply kept.
            set
            {
                if (value.ToString() == "")
                {
                    value = new Unit(150);
                }
                int minSize = this.Paddind * 3;
                // As with Height, a width at or below three times the padding becomes that floor.
                if (value.Value <= minSize)
                {
                    // Unit.Value ignores the unit type, so a percent width is compared with a
                    // pixel floor. With Paddind 20, a width of 50% gives 50 <= 60 and is replaced
                    // by 60px.
                    value = new Unit(minSize);
                }
                // As in Height, this throw is reached only when Paddind is zero or negative. With
                // Paddind 0, a width of 0 stays 0 and throws.
                if (value.Value <= 0)
                {
                    throw new System.ArgumentException("Width must have a value > 0");
                }
                base.Width = value;
            }
        }
        [DefaultValue(MarqueeAlign.left), Category("Marquee"), Description("Align of Text Marquee")]
        public MarqueeAlign TextAlign
        {
            get
            {
                EnsureChildControls();
                return _extender.TextAlign;
            }
            set
            {
                EnsureChildControls();
                // Render sizes the scroll div or text span for right and center alignment from
                // Width, which is why a non-left value needs a width. Left alignment never needs
                // one.
                if (value != MarqueeAlign.left && (Width.ToString() == ""))
                {
                    throw new System.ArgumentException("Width must have a value to set TextAlign");
                }
                _extender.TextAlign = value;
            }
        }

        /// <summary>
        /// Required in markup. At runtime Render places it in a LiteralControl, which writes the
        /// string without HTML encoding, so markup in Text is output as markup.
        /// </summary>
        [DefaultValue(""), Category("Marquee"), Description("Text of Marquee")]
        [RequiredProperty]
        public string Text
        {
            get
            {
                EnsureChildControls();
                return _extender.Text;
            }
            set
            {
                EnsureChildControls();
                _extender.Text = value;
            }
        }

        [DefaultValue(MarqueeStatus.Started), Category("Marquee"), Description("Status of Startup Marquee")]
        public MarqueeStatus Status
        {
            // Start, Stop and a matching postback in OnLoad all change the status through this
            // setter.
            get
            {
                EnsureChildControls();
                return _extender.Status;
            }
            set
            {
                EnsureChildControls();
                _extender.Status = value;
            }
        }

        [DefaultValue(false), Category("Marquee"), Description("Hiden Control when Marquee is stoped")]
        public bool HideStop
        {
            get
            {
                EnsureChildControls();
                return _extender.HideStop;
            }
            set
            {
                EnsureChildControls();
                _extender.HideStop = value;
            }
        }

        [DefaultValue(false), Category("Marquee"), Description("Pause when mouse hover the control")]
        public bool PauseHover
        {
            get
            {
                EnsureChildControls();
                return _extender.PauseHover;
            }
            set
            {
                EnsureChildControls();
                _extender.PauseHover = value;
            }
        }

        [DefaultValue(0), Category("Marquee"), Description("Paddind Text")]
        public int Paddind
        {
            // Render applies it to all four sides, and the Height and Width setters use three
            // times this value as their floor. Changing it later does not re-check a size that is
            // already set.
            get
            {
                EnsureChildControls();
                return _extender.Paddind;
            }
            set
            {
                EnsureChildControls();
                _extender.Paddind = value;
            }
        }

        [DefaultValue(100), Category("Marquee"), Description("Amount time delay scrool in milliseconds")]
        public int ScrollDelay
        {
            // ScrollDelay, ScrollAmount and DelayStart go to the extender unchecked; no range is
            // applied on the server.
            get
            {
                EnsureChildControls();
                return _extender.ScrollDelay;
            }
            set
            {
                EnsureChildControls();
                _extender.ScrollDelay = value;
            }
        }

        [DefaultValue(5), Category("Marquee"), Description("Amount time scrool in pixel")]
        public int ScrollAmount
        {
            get
            {
                EnsureChildControls();
                return _extender.ScrollAmount;
            }
            set
            {
                EnsureChildControls();
                _extender.ScrollAmount = value;
            }
        }

        [DefaultValue(0), Category("Marquee"), Description("Amount Delay time to stat scrool")]
        public int DelayStart
        {
            get
            {
                EnsureChildControls();
                return _extender.DelayStart;
            }
            set
            {
                EnsureChildControls();
                _extender.DelayStart = value;
            }
        }

        [DefaultValue(-1), Category("Marquee"), Description("Amount loop count of text after start")]
        public int Loop
        {
            get
            {
                EnsureChildControls();
                return _extender.Loop;
            }
            set
            {
                EnsureChildControls();
                // Only values below -1 are rejected here. The default of -1 passes, and Stop
                // raises StopLoop only when Loop is 0 or more.
                if (value < -1)
                {
                    throw new System.ArgumentException("Loop must have a Range value: -1 to 32000");
                }
                _extender.Loop = value;
            }
        }

        [DefaultValue(MarqueeDirection.left), Category("Marquee"), Description("Direction of scrool at text")]
        public MarqueeDirection Direction
        {
            get
            {
                EnsureChildControls();
                return _extender.Direction;
            }
            set
            {
                EnsureChildControls();
                _extender.Direction = value;
            }
        }

        /// <summary>
        /// Stops the marquee from server code. StopLoop is raised when AutopostBackLoopAtEnd is on
        /// and Loop is 0 or more. StatusChange is raised only if the status really changed, so a
        /// second Stop raises it no more.
        /// </summary>
        public void Stop()
        {
            // Captured before the write so that the change test below can compare old and new
            // status.
            MarqueeStatus oldStatus = this.Status;
            this.Status = MarqueeStatus.Stoped;
            if (this.AutopostBackLoopAtEnd && this.Loop >= 0)
            {
                OnEndLoop(new System.EventArgs());
            }
            if (this.AutopostBackStatusChaned && oldStatus != this.Status)
            {
                // The status event receives the new status, as the postback path in OnLoad does.
                OnChangeStatus(new MarqueeStatusChangeEventArgs(this.Status));
            }
        }

        /// <summary>
        /// Unlike Stop, it never raises StopLoop. StatusChange fires only when the status was not
        /// already Started.
        /// </summary>
        public void Start()
        {
            MarqueeStatus oldStatus = this.Status;
            this.Status = MarqueeStatus.Started;
            if (this.AutopostBackStatusChaned && oldStatus != this.Status)
            {
                OnChangeStatus(new MarqueeStatusChangeEventArgs(this.Status));
            }

        }
        
        //***************** Internal process ***********************
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // The extender is created even in design mode, so the forwarding properties always
            // have an object to read and write.
            _extender = new AjaxControlToolkit.MarqueeExtender();
            
                // It joins the control tree only at runtime. In the designer it just holds
                // property values, and Render skips it there too.
                if (this.DesignMode == false)
                {
                    this.Controls.Add(_extender);
                }
        }

        //****************** Disp ***********************************
        protected override void Render(HtmlTextWriter writer)
        {
            // The outer div is positioned relative, with overflow hidden and a clip rectangle, so
            // the absolutely positioned scroll div inside it is cut to the wrapper's box.
            HtmlControl Com_WrapperHTML = new HtmlGenericControl("div");

            //ID Wapper

            if (this.DesignMode == true)
            {
                // The designer markup uses the plain ID. Runtime markup uses ClientID, which
                // includes naming-container prefixes and so stays unique on the page.
                Com_WrapperHTML.Attributes.Add("ID", this.ID);
            }
            else
            {
                Com_WrapperHTML.Attributes.Add("ID", this.ClientID);
            }
           
            Com_WrapperHTML.Style.Add("position", "relative");
            Com_WrapperHTML.Style.Add("left", "0px");
            Com_WrapperHTML.Style.Add("top", "0px");
            Com_WrapperHTML.Style.Add("overflow", "hidden");
            Com_WrapperHTML.Style.Add("clip", "rect(auto auto auto auto)");
            
            //BackColor

            if (System.Drawing.ColorTranslator.ToHtml(this.BackColor) != "")
            {
                // ColorTranslator.ToHtml returns an empty string for an unset color, so
                // background-color is written only when BackColor was set. The same test guards
                // the border and text colors.
                Com_WrapperHTML.Style.Add("background-color", System.Drawing.ColorTranslator.ToHtml(this.BackColor));
            }

            //Border Style

            string S_Border_Style = "";

            // The border shorthand is built from style, width and color in that order, each only
            // if set. Example: Solid, 1px and #FF0000 give " Solid 1px #FF0000", with a leading
            // space.
            if (this.BorderStyle != BorderStyle.NotSet)
            {
                S_Border_Style = S_Border_Style + " " + this.BorderStyle.ToString();
            }

            //Border Width
            if (this.BorderWidth.ToString() != "")
            {
                S_Border_Style = S_Border_Style + " " + this.BorderWidth.ToString();
            }

            //Border Color

            if (System.Drawing.ColorTranslator.ToHtml(this.BorderColor) != "")
            {
                S_Border_Style = S_Border_Style + " " + System.Drawing.ColorTranslator.ToHtml(this.BorderColor);
            }

            //Set Style Border

            if (S_Border_Style != "")
            {

                Com_WrapperHTML.Style.Add("border", S_Border_Style);
                S_Border_Style = ""; ;
            }

            //Width/Height of Wapper
            if (this.DesignMode == true)
            {
                // In the designer the wrapper gets only a width. The height goes on the scroll div
                // further down.
                if (this.Width.ToString() != "")
                {
                    Com_WrapperHTML.Style.Add("width", this.Width.ToString());
                }
                else
                    if (this.Text == "")
                    { Com_WrapperHTML.Style.Add("width", "150px"); this.Width = Unit.Parse("150px"); }
                    else
                        Com_WrapperHTML.Style.Add("width", "auto");
            }
            else
            {
                // At runtime the wrapper takes both height and width, because the scroll div
                // inside is absolutely positioned and so does not give the wrapper a size.
                if (this.Height.ToString() != "")
                {
                    Com_WrapperHTML.Style.Add("height", this.Height.ToString());
                }
                else
                    Com_WrapperHTML.Style.Add("height", "auto");

                // The wrapper is written with both display none and visibility hidden. Nothing in
                // Render reveals it, so it appears only after client-side code changes these
                // styles.
                Com_WrapperHTML.Style.Add("display", "none");
                Com_WrapperHTML.Style.Add("visibility", "hidden");

                if (this.Width.ToString() != "")
                {
                    Com_WrapperHTML.Style.Add("width", this.Width.ToString());
                }
                else
                    Com_WrapperHTML.Style.Add("width", "auto");
            }

           

            
            //Create Control

            HtmlControl Com_ScrollContainer = new HtmlGenericControl("div");
            // The scroll div holds this span, and the span holds the literal text. Color and font
            // styles go on the span, while layout styles go on the scroll div or the wrapper.
            HtmlControl Com_TextContainer = new HtmlGenericControl("span");

            LiteralControl Com_TextLiterType = new LiteralControl();

            //Form of text

            //Forcolor
            if (System.Drawing.ColorTranslator.ToHtml(this.ForeColor) != "")
            {
                Com_TextContainer.Style.Add("color", System.Drawing.ColorTranslator.ToHtml(this.ForeColor));
            }

            //Font prameter
            if (this.Font.Bold)
            {
                Com_TextContainer.Style.Add("FONT-WEIGHT", "bold");
            }

            if (this.Font.Italic)
            {
                Com_TextContainer.Style.Add("FONT-STYLE", "italic");
            }

            string S_font_style = "";

            if (this.Font.Names.Length != 0)
            {
                foreach (string fontName in this.Font.Names)
                {
                    S_font_style = S_font_style + fontName + ",";
                }
                // Font names are joined with commas and the trailing comma is cut. Example: Arial
                // and Verdana give Arial,Verdana.
                S_font_style = S_font_style.Substring(0, S_font_style.Length - 1);
            }

            if (S_font_style != "")
            {
                Com_TextContainer.Style.Add("FONT-FAMILY", S_font_style);
                S_font_style = "";
            }

            // FontUnit.ToString is empty when no size is set, so FONT-SIZE appears only for an
            // explicit size.
            if (this.Font.Size.ToString() != "")
            {
                Com_TextContainer.Style.Add("FONT-SIZE", this.Font.Size.ToString());
            }

            // S_font_style was reset above and is reused here to collect decorations as a
            // space-separated list. Example: strikeout plus underline gives " line-through
            // underline".
            if (this.Font.Overline)
            {
                S_font_style = S_font_style + " overline";
            }

            if (this.Font.Strikeout)
            {
                S_font_style = S_font_style + " line-through";
            }

            if (this.Font.Underline)
            {
                S_font_style = S_font_style + " underline";
            }

            if (S_font_style != "")
            {
                Com_TextContainer.Style.Add("TEXT-DECORATION", S_font_style);
                S_font_style = "";
            }

            // In the designer, CssClass goes on the scroll div, and placeholder text stands in for
            // an empty Text so the control stays visible on the design surface.
            if (this.DesignMode == true)
            {
                if (this.CssClass != "")
                {
                    Com_ScrollContainer.Attributes.Add("Class", this.CssClass);
                }

                
                    if (this.Height.ToString() != "")
                    {
                        Com_ScrollContainer.Style.Add("height", this.Height.ToString());
                    }
                    else
                        Com_ScrollContainer.Style.Add("height", "auto");
                

                 // The IDs are built from the plain ID with a __ prefix and an SC or TX suffix.
                 // The runtime branch uses ClientID instead.
                 Com_ScrollContainer.ID = "__" + ID + "FCTKMarqueeSC";
                 Com_TextContainer.ID = "__" + ID + "FCTKMarqueeTX";

                

                Com_TextLiterType.Text = this.Text == "" ? "Marquee Text" : this.Text;
                Com_ScrollContainer.Style.Add("text-align", this.TextAlign.ToString());
                Com_ScrollContainer.Style.Add("white-space", "nowrap");
                // The padding is the same on all four sides. Paddind 4 gives 4px 4px 4px 4px.
                Com_ScrollContainer.Style.Add("padding", Paddind.ToString() + "px " + Paddind.ToString() + "px " + Paddind.ToString() + "px " + Paddind.ToString() + "px");

                // For a pixel width, the span's width is Width minus the padding on both sides:
                // Width 150 with Paddind 5 gives 140px. A percent width is copied unchanged.
                if (this.TextAlign != MarqueeAlign.left && this.Width.ToString() != "")
                {
                    if (this.Width.ToString().EndsWith("%"))
                    {
                        Com_TextContainer.Style.Add("width", this.Width.ToString() );
                    }
                    else
                    {
                        Com_TextContainer.Style.Add("width", (this.Width.Value - (2 * this.Paddind)).ToString() + "px");
                    }
                }

                Com_TextContainer.Controls.Add(Com_TextLiterType);
                Com_ScrollContainer.Controls.Add(Com_TextContainer);
            }
            else
            {
               
                // At runtime CssClass goes on the wrapper instead of the scroll div.
                if (this.CssClass != "")
                {
                    Com_WrapperHTML.Attributes.Add("Class", this.CssClass);
                }

                Com_ScrollContainer.ID = "__" + this.ClientID + "FCTKMarqueeSC";
                Com_TextContainer.ID = "__" + this.ClientID + "FCTKMarqueeTX";

                Com_TextLiterType.Text = this.Text;
                // The scroll div is absolutely positioned at the wrapper's top edge. Its left
                // offset is set by the alignment branches below.
                Com_ScrollContainer.Style.Add("position", "absolute");
                Com_ScrollContainer.Style.Add("top", "0px");

                Com_ScrollContainer.Style.Add("white-space", "nowrap");
                Com_ScrollContainer.Style.Add("text-align", this.TextAlign.ToString());
                Com_ScrollContainer.Style.Add("padding", Paddind.ToString() + "px " + Paddind.ToString() + "px " + Paddind.ToString() + "px " + Paddind.ToString() + "px");

                if (this.TextAlign != MarqueeAlign.left && this.Width.ToString() != "")
                {
                    if (this.Width.ToString().EndsWith("%"))
                    {
                        Com_ScrollContainer.Style.Add("width", this.Width.ToString());
                        if (this.TextAlign == MarqueeAlign.right)
                        {
                            // With a percent width and right alignment, the div is shifted left by
                            // twice the padding. Paddind 4 gives -8px.
                            Com_ScrollContainer.Style.Add("left", "-" + (2 * Paddind).ToString() + "px");
                        }
                        else
                        {
                            Com_ScrollContainer.Style.Add("left", "0px");
                        }
                    }
                    else
                    {
                        Com_ScrollContainer.Style.Add("left", "0px");
                        // Same width rule as in the designer branch, applied here to the scroll
                        // div: Width 150 with Paddind 5 gives 140px.
                        Com_ScrollContainer.Style.Add("width", (this.Width.Value - (2 * this.Paddind)).ToString() + "px");

                    }
                }
                else
                {
                    Com_ScrollContainer.Style.Add("left", "0px");
                
                }

                Com_TextContainer.Controls.Add(Com_TextLiterType);
                Com_ScrollContainer.Controls.Add(Com_TextContainer);
            }

            Com_WrapperHTML.Controls.Add(Com_ScrollContainer);
           


             
            // The wrapper and its children are built fresh on each render and written directly.
            // They are never added to Controls, so they keep no view state between requests.
            Com_WrapperHTML.RenderControl(writer);

            

            if (this.DesignMode == false)
            {
                // The extender's output follows the markup and is written only at runtime,
                // matching the way CreateChildControls adds the extender.
                _extender.RenderControl(writer);
            }

                
            
        }
    }


    /// <summary>
    /// Carries the status given to its constructor. OnLoad, Start and Stop all pass the status
    /// after the change.
    /// </summary>
    public class MarqueeStatusChangeEventArgs : System.EventArgs
    {
        private MarqueeStatus _Status = MarqueeStatus.Started;
        public MarqueeStatusChangeEventArgs(MarqueeStatus Sta)
        {

            this._Status = Sta;
        }

        public MarqueeStatus Status
        {
            get
            {
                return this._Status;
            }
        }
    }

    public class MarqueeDesigner : ControlDesigner
    {
    }

    /// <summary>
    /// Values start at 1, so default(MarqueeStatus) is 0 and names no member. A postback argument
    /// may carry either the name or the number.
    /// </summary>
    public enum MarqueeStatus : int { Stoped = 1, Started = 2 }
    public delegate void MarqueeLoopEventHandler(object sender, System.EventArgs e);
    public delegate void MarqueeChangeEventHandler(object sender, MarqueeStatusChangeEventArgs e);
    /// <summary>
    /// Render writes these lower-case names straight into CSS text-align through ToString, giving
    /// left, right or center.
    /// </summary>
    public enum MarqueeAlign : int { left = 0, right = 1, center = 2 }
    public enum MarqueeDirection : int { left = 0, right = 1, up = 2, down = 3 }
}
