/*
 * Runs small ASP.NET pages over HTTP, and in a Browser, to check the rules, defaults, postback
 * events and client behaviour of the Marquee, TextCountExtender and BalloonToolTipExtender
 * controls. Each test calls the shared RuleSite's Page to write its markup into a form that also
 * holds a ScriptManager, and gets back the page's url. Server-side checks read the returned HTML
 * with Create and Span. PostBack resends the page's hidden fields, some of them changed or added,
 * to play a postback. Every test writes to one fixture folder under a file name of its own, and
 * the browser tests poll script expressions with WaitFor.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using static AjaxControlToolkit.Tests.Forms;

namespace AjaxControlToolkit.Tests
{
    /// <summary>The rules, branches and error paths the example page rests on, each on a page of its own.</summary>
    public class RuleTests : IClassFixture<RuleSite>
    {
        /// <summary>
        /// xUnit's IClassFixture shares this one fixture across every test of the class, so the
        /// site starts once and all the written pages stay in the same folder.
        /// </summary>
        private readonly RuleSite _site;

        public RuleTests(RuleSite site) => _site = site;

        /// <summary>
        /// Each row writes one page with a single bad input. exception is the type name that
        /// follows "System." in the error heading, and message is a fragment of the error text. The
        /// target row passes an empty message, so it checks only the exception type, because
        /// Contains always finds "".
        /// </summary>
        [Theory]
        [InlineData("loop.aspx", "<ajax:Marquee ID='M' runat='server' Text='x' Loop='-2' />", "ArgumentException", "Loop must have a Range value: -1 to 32000")]
        [InlineData("percent.aspx", "<ajax:Marquee ID='M' runat='server' Text='x' Height='50%' />", "ArgumentException", "Height must have a value Unit px")]
        [InlineData("height.aspx", "<ajax:Marquee ID='M' runat='server' Text='x' Height='0' />", "ArgumentException", "Height must have a value > 0")]
        [InlineData("width.aspx", "<ajax:Marquee ID='M' runat='server' Text='x' Width='0' />", "ArgumentException", "Width must have a value > 0")]
        [InlineData("text.aspx", "<ajax:Marquee ID='M' runat='server' />", "ArgumentException", "The Text property of M_MarqueeExtender must be set.")]
        [InlineData("target.aspx", "<asp:Label ID='L' runat='server' /><ajax:TextCountExtender ID='C' runat='server' TargetControlID='L' />", "InvalidCastException", "")]
        [InlineData("trigger.aspx", "<asp:Label ID='L' runat='server' /><ajax:BalloonToolTipExtender ID='B' runat='server' TargetControlID='L' TriggerControlID='Nowhere' />", "ArgumentException", "The control 'Nowhere' named by TriggerControlID of B was not found.")]
        public async Task A_wrong_input_stops_the_page_with_its_error(string name, string body, string exception, string message)
        {
            // GetAsync is used instead of GetStringAsync because GetStringAsync throws on a
            // non-success status, and this test expects 500 and needs to read the body.
            HttpResponseMessage response = await _site.Site.Http.GetAsync(_site.Page(name, body));
            // The text is HTML-decoded before the checks, so characters such as the quotes around
            // 'Nowhere' match whether or not the error page wrote them as entities.
            string page = WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // The expected heading is built as <h1>System.{exception}</h1>. For the target row
            // that gives <h1>System.InvalidCastException</h1>, so the exact type must appear
            // there; a base type would not match.
            Assert.Contains("<h1>System." + exception + "</h1>", page);
            Assert.Contains(message, page);
        }

        [Fact]
        public async Task Defaults_are_not_sent_and_ID_references_inside_a_naming_container_reach_the_client_and_back()
        {
            // The marquee and its start button sit inside a user control, so their client IDs take
            // the control's prefix. ScrollDelay 100, Loop -1 and Status Started are set
            // explicitly, and the asserts below expect all three to be absent from $create.
            _site.WriteFile("Box.ascx", "<%@ Control Language=\"C#\" %><ajax:Marquee ID='M' runat='server' Text='x' ScrollDelay='100' Loop='-1' "
                + "Status='Started' Direction='up' MarqueeStartCommand='Go' /><asp:Button ID='Go' runat='server' Text='Go' />");
            // The Register directive goes in directives, before the server script block. The ID
            // 'Box' makes the naming container whose prefix turns M and Go into Box_M and Box_Go.
            string url = _site.Page("box.aspx", "<uc:Box ID='Box' runat='server' />", directives: "<%@ Register Src=\"Box.ascx\" TagName=\"Box\" TagPrefix=\"uc\" %>");
            string page = await _site.Site.Http.GetStringAsync(url);
            // Create captures the object literal passed to
            // $create(AjaxControlToolkit.MarqueeBehavior, ...). Its regex stops at the first '}',
            // so it only captures a flat object.
            string create = Create(page, "MarqueeBehavior");
            Assert.Contains("\"CallbackID\":\"Box_M\"", create);
            Assert.Contains("\"MarqueeStartCommand\":\"Box_Go\"", create);
            // The text 'up' in the markup reaches the client as the number 2, not as the name.
            Assert.Contains("\"Direction\":2", create);
            Assert.DoesNotContain("ScrollDelay", create);
            Assert.DoesNotContain("Loop", create);
            Assert.DoesNotContain("Status", create);

            // Posting __EVENTTARGET Box_M with the argument Stoped reaches the marquee by its
            // prefixed client ID. The next render must then carry "Status":1, where the first
            // render sent no Status at all.
            page = await PostBack(_site.Site.Http, url, page, ("__EVENTTARGET", "Box_M"), ("__EVENTARGUMENT", "Stoped"));
            Assert.Contains("\"Status\":1", Create(page, "MarqueeBehavior"));
        }

        /// <summary>
        /// Markup shared by the two event tests. OnStatusChange and OnStopLoop name methods in
        /// EventHandlers, and both methods append to the Log label, so the order in which the
        /// events fired can be read back from the page.
        /// </summary>
        private const string Events = "<ajax:Marquee ID='M' runat='server' Text='x' Loop='2' AutopostBackStatusChaned='true' AutopostBackLoopAtEnd='true' "
            + "OnStatusChange='Changed' OnStopLoop='Looped' /><asp:Label ID='Log' runat='server' />";

        /// <summary>
        /// Page_Load calls M.Stop() only when a stop query value is present. Each handler appends
        /// one token followed by a space: StatusChange:{status} or StopLoop.
        /// </summary>
        private const string EventHandlers = @"
            void Page_Load(object sender, EventArgs e) { if (Request.QueryString[""stop""] != null) M.Stop(); }
            void Changed(object sender, AjaxControlToolkit.MarqueeStatusChangeEventArgs e) { Log.Text += ""StatusChange:"" + e.Status + "" ""; }
            void Looped(object sender, EventArgs e) { Log.Text += ""StopLoop ""; }";

        [Fact]
        public async Task Stop_and_a_status_postback_raise_the_events_in_their_own_order_and_with_their_own_status()
        {
            string url = _site.Page("events.aspx", Events, EventHandlers);
            // ?stop=1 takes the M.Stop() path on a plain GET. On that path StopLoop must come
            // before StatusChange:Stoped.
            string page = await _site.Site.Http.GetStringAsync(url + "?stop=1");
            Assert.Equal("StopLoop StatusChange:Stoped ", Span(page, "Log"));

            page = await _site.Site.Http.GetStringAsync(url);
            // The same status reached through a postback event with __EVENTTARGET M flips the
            // order: StatusChange comes first, then StopLoop.
            page = await PostBack(_site.Site.Http, url, page, ("__EVENTTARGET", "M"), ("__EVENTARGUMENT", "Stoped"));
            Assert.Equal("StatusChange:Stoped StopLoop ", Span(page, "Log"));
        }

        [Fact]
        public async Task Status_set_on_the_client_comes_back_through_ClientState_without_events()
        {
            string url = _site.Page("state.aspx", Events, EventHandlers);
            string page = await _site.Site.Http.GetStringAsync(url);
            Assert.Contains("value=\"Started\"", page);
            // Only the ClientState hidden field changes, and no __EVENTTARGET is posted. The
            // render must show Status 1 and the field holding Stoped, and the empty Log shows that
            // neither handler ran, even though both are wired on this page.
            page = await PostBack(_site.Site.Http, url, page, ("M_MarqueeExtender_ClientState", "Stoped"));
            Assert.Contains("\"Status\":1", Create(page, "MarqueeBehavior"));
            Assert.Contains("value=\"Stoped\"", page);
            Assert.Equal("", Span(page, "Log"));
        }

        [Fact]
        public async Task TextCount_sends_MaxLength_in_ClientState_and_Length_skips_carriage_returns()
        {
            // Page_PreRender copies C.Length into the Length label, so the label shows the count
            // after the posted text has been loaded.
            string url = _site.Page("length.aspx", "<asp:TextBox ID='T' runat='server' TextMode='MultiLine' MaxLength='7' />"
                + "<ajax:TextCountExtender ID='C' runat='server' TargetControlID='T' /><asp:Label ID='Length' runat='server' />",
                "void Page_PreRender(object sender, EventArgs e) { Length.Text = C.Length.ToString(); }");
            string page = await _site.Site.Http.GetStringAsync(url);
            // The match covers the whole tag, so the attribute order, the id and name
            // C_ClientState, and the MaxLength 7 carried as the value must all be exact.
            Assert.Contains("<input type=\"hidden\" id=\"C_ClientState\" name=\"C_ClientState\" value=\"7\" />", page);
            // "a\r\nb" is four characters. The expected Length of 3 means the carriage return is
            // not counted while the line feed is.
            page = await PostBack(_site.Site.Http, url, page, ("T", "a\r\nb"));
            Assert.Equal("3", Span(page, "Length"));
        }

        [Fact]
        public async Task Marquee_counts_its_loops_runs_the_client_handlers_and_hides_when_stopped()
        {
            // The page script adds 'loop' plus the passes value on each FunctionLoopAtEnd call,
            // and the status on each FunctionStatusChanged call, to the global events string.
            string url = _site.Page("loops.aspx", "<ajax:Marquee ID='M' runat='server' Text='x' Width='100px' Loop='2' Direction='right' ScrollDelay='10' "
                + "ScrollAmount='30' HideStop='true' FunctionLoopAtEnd='loopEnd' FunctionStatusChanged='statusChanged' />"
                + "<script type='text/javascript'>var events = ''; function loopEnd(sender, passes) { events += 'loop' + passes + ' '; }"
                + "function statusChanged(sender, status) { events += status; }</script>");
            using var browser = new Browser();
            await browser.Open(url);
            // The exact string requires loop-end calls with passes 1 and then 2, followed by one
            // status change to Stoped, and no other calls.
            Assert.True(await browser.WaitFor("window.events == 'loop1 loop2 Stoped'"));
            // With HideStop the stopped marquee gets display none, and the stopped status is also
            // written to the ClientState field that the server reads on a post.
            Assert.Equal("none", await browser.Text("$get('M').style.display"));
            Assert.Equal("Stoped", await browser.Text("$get('M_MarqueeExtender_ClientState').value"));
        }

        [Fact]
        public async Task A_marquee_balloon_opens_on_a_click_of_its_trigger_and_its_direction_button_reverses_the_text()
        {
            string url = _site.Page("balloon.aspx", "<asp:Label ID='L' runat='server' Text='target' /> <asp:Label ID='Trigger' runat='server' Text='trigger' />"
                + "<ajax:BalloonToolTipExtender ID='B' runat='server' TargetControlID='L' TriggerControlID='Trigger' StartStyle='OnClick' ShowStyle='MarqueeLeft' "
                + "BalloonText='Scrolling balloon text' ButtonDirection='true' DelayStart='0' ScrollDelay='20' />");
            using var browser = new Browser();
            await browser.Open(url);
            // With StartStyle OnClick and a TriggerControlID, a click on the target itself must
            // not open the balloon.
            await browser.Mouse("#L", click: true);
            // A fixed wait is used because the check is for an absence, which WaitFor cannot
            // prove. DelayStart is 0, and the !! turns a missing element into false.
            await Task.Delay(200);
            Assert.Equal("false", await browser.Text("!!$get('B_balloon')"));

            await browser.Mouse("#Trigger", click: true);
            // Reads the left offset of the scrolling inner element as an integer. With MarqueeLeft
            // it moves toward negative values.
            const string left = "parseInt($get('__B_balloon_marqueeFCTKMarqueeSC').style.left)";
            Assert.True(await browser.WaitFor(left + " < -20"));
            await browser.Mouse(".ajax__balloon_direction", click: true);
            // The offset right after the direction button is clicked is the baseline. Rising more
            // than 20 past it shows that the text now scrolls the other way.
            string reversed = await browser.Text(left);
            Assert.True(await browser.WaitFor(left + " > " + reversed + " + 20"));
        }
    }
}
