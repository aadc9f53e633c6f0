/*
 * Checks the Marquee, BalloonToolTip and TextCount controls on the example page served by the
 * ExampleSite fixture shared through the xUnit collection "example". The first test works over
 * plain HTTP: it checks the rendered markup and the behaviour's create statement, then sends
 * postbacks, each given the page that the previous request returned. The other tests each start
 * their own headless Browser, open the page, drive it with the mouse and keyboard, and read its
 * state back through script expressions.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static AjaxControlToolkit.Tests.Forms;

namespace AjaxControlToolkit.Tests
{
    /// <summary>The Marquee, BalloonToolTip and TextCount controls, through the served example page.</summary>
    [Collection("example")]
    public class ExamplePageTests
    {
        private readonly ExampleSite _example;

        public ExamplePageTests(ExampleSite example) => _example = example;

        [Fact]
        public async Task Marquee_renders_and_its_server_Stop_and_Start_and_a_status_postback_reach_StatusChange()
        {
            var http = _example.Site.Http;
            string page = await http.GetStringAsync(_example.Url);
            // The markup and the create statement's properties are compared as text, so they must
            // match exactly, including attribute casing and spacing.
            Assert.Contains("<div ID=\"News\" style=\"position:relative;", page);
            Assert.Contains("<div id=\"__NewsFCTKMarqueeSC\"", page);
            Assert.Contains("<span id=\"__NewsFCTKMarqueeTX\">Scrolling news", page);
            string create = Create(page, "MarqueeBehavior");
            Assert.Contains("\"CallbackID\":\"News\"", create);
            Assert.Contains("\"MarqueeStopCommand\":\"StopClient\"", create);
            Assert.Contains("\"ScrollDelay\":50", create);

            // Presses the StopServer button. "Stoped" is the spelling the page shows, and the
            // re-rendered behaviour must then carry Status 1.
            page = await PostBack(http, _example.Url, page, ("StopServer", "x"));
            Assert.Equal("Status: Stoped", Span(page, "Status"));
            Assert.Contains("\"Status\":1", Create(page, "MarqueeBehavior"));

            page = await PostBack(http, _example.Url, page, ("StartServer", "x"));
            Assert.Equal("Status: Started", Span(page, "Status"));

            // Posts back the way the marquee itself would, with News as the event target and
            // Stoped as the argument, without any button.
            page = await PostBack(http, _example.Url, page, ("__EVENTTARGET", "News"), ("__EVENTARGUMENT", "Stoped"));
            Assert.Equal("Status: Stoped", Span(page, "Status"));
        }

        [Fact]
        public async Task Marquee_moves_in_the_browser_pauses_and_its_stop_command_posts_the_status_back()
        {
            using var browser = new Browser();
            await browser.Open(_example.Url);
            Assert.Equal("block", await browser.Text("$get('News').style.display"));
            const string left = "parseInt($get('__NewsFCTKMarqueeSC').style.left)";
            // The strip's left offset dropping below -10 px shows that it has started scrolling.
            Assert.True(await browser.WaitFor(left + " < -10"));

            await browser.Mouse("#PauseClient", click: true);
            // After the pause, the offset must stay the same across 300 ms.
            string paused = await browser.Text(left);
            await Task.Delay(300);
            Assert.Equal(paused, await browser.Text(left));

            await browser.Mouse("#StopClient", click: true);
            // The stop command posts the status back, so the page reloads and the behaviour is
            // created again.
            Assert.True(await browser.WaitFor("$get('Status').innerHTML == 'Status: Stoped'"));
            // The result is not asserted; this only gives the reloaded page time to initialize
            // before the offset is read as 0.
            await browser.WaitFor("Sys.Application.get_isInitialized()");
            await Task.Delay(300);
            Assert.Equal("0", await browser.Text(left));
        }

        [Fact]
        public async Task BalloonToolTip_shows_on_hover_below_the_label_and_closes()
        {
            using var browser = new Browser();
            await browser.Open(_example.Url);
            await browser.Mouse("#Tipped");
            Assert.True(await browser.WaitFor("!!$get('Balloon_balloon')"));
            Assert.Contains("ajax__balloon_yellow", await browser.Text("$get('Balloon_balloon').className"));
            Assert.Equal("Balloon", await browser.Text("$get('Balloon_balloon').querySelector('.ajax__balloon_head').textContent.replace('\\u00d7', '')"));
            // The balloon's top edge must lie below the label's bottom edge.
            Assert.Equal("true", await browser.Text("$get('Balloon_balloon').getBoundingClientRect().top > $get('Tipped').getBoundingClientRect().bottom"));
            Assert.Equal("rgb(47, 111, 208)", await browser.Text("getComputedStyle($get('Balloon_balloon').querySelector('.ajax__balloon_icon')).backgroundColor"));

            await browser.Mouse(".ajax__balloon_close", click: true);
            Assert.True(await browser.WaitFor("!$get('Balloon_balloon')"));
        }

        [Fact]
        public async Task TextCount_counts_refuses_past_MaxLength_and_overwrites_after_Insert()
        {
            using var browser = new Browser();
            await browser.Open(_example.Url);
            Assert.Equal("Count: 0 Remaining chars: 20 Maximum length: 20", await browser.Text("$get('Count').innerHTML"));

            await browser.Mouse("#Notes", click: true);
            // Types 22 letters against a MaxLength of 20: the last two are refused, and the
            // control's alert is captured in Alerts.
            await browser.Type("abcdefghijklmnopqrstuv");
            Assert.Equal("abcdefghijklmnopqrst", await browser.Text("$get('Notes').value"));
            Assert.Equal("Count: 20 Remaining chars: 0 Maximum length: 20", await browser.Text("$get('Count').innerHTML"));
            Assert.Contains("Maximum length is 20!", browser.Alerts);

            // Insert has no text, so its key code 45 is passed explicitly; the key switches the
            // control to overwrite mode.
            await browser.Key("Insert", 45);
            Assert.Equal("Keyboard Mode: Overwrite", await browser.Text("$get('Mode').innerHTML"));
            await browser.Eval("$get('Notes').setSelectionRange(0, 0)");
            // With the caret at 0, X and Y replace a and b instead of being inserted before them.
            await browser.Type("XY");
            Assert.Equal("XYcdefghijklmnopqrst", await browser.Text("$get('Notes').value"));
        }
    }
}
