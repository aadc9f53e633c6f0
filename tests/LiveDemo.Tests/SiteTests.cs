/*
 * Serves the LiveDemo.InputCtrl folder and requests every page listed in its Web.sitemap. Each
 * page must answer OK and show a server date label that matches today's long date. Its
 * root-relative links must equal, in order, the map's pages after the first. Every href found is
 * resolved against its page, collected once, and requested. A postback then replays the view state
 * and event validation from a GET and must keep the first date label. An unknown page must give
 * 404.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Tests.Shared;
using Xunit;

namespace LiveDemo.Tests
{
    public class SiteTests
    {
        private const string Site = "LiveDemo.InputCtrl";

        /// <summary>
        /// A failed match yields an empty string here rather than throwing, so a page without the
        /// label fails only at the later assertion.
        /// </summary>
        private static string DateLabel(string html) =>
            Regex.Match(html, "id=\"ctl00_LblDtServer\">([^<]*)<").Groups[1].Value;

        /// <summary>
        /// The value is HTML-decoded so the posted form carries the field's real text rather than
        /// its entity-encoded form. The pattern only matches when the name attribute comes before
        /// value in the same tag.
        /// </summary>
        private static string Field(string html, string name) =>
            WebUtility.HtmlDecode(Regex.Match(html, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);

        [Fact]
        public void EveryPageShowsTheMasterPageAndItsLinksAnswer()
        {
            // The site map's pages, as the repeater links them: the home page's children.
            var map = XDocument.Load(Path.Combine(ServedSite.Root, Site, "Web.sitemap"));
            // Every descendant node is taken in document order, so the first item is the home
            // page. Substring(2) drops each url's first two characters, leaving a path that
            // resolves against the client's base address.
            var pages = map.Root.Descendants().Select(n => n.Attribute("url").Value.Substring(2)).ToList();
            // Samples are rooted with "/" to match the form the master page's links take.
            var samples = pages.Skip(1).Select(p => "/" + p).ToList();

            using (var site = new ServedSite(Site))
            {
                // The set holds absolute Uris, so a link shared by several pages is requested only
                // once.
                var links = new HashSet<Uri>();
                foreach (var page in pages)
                {
                    // Reading the date before and after the request lets a run that crosses
                    // midnight pass with either day shown.
                    string before = DateTime.Now.ToLongDateString();
                    var response = site.Http.GetAsync(page).Result;
                    string html = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.StatusCode == HttpStatusCode.OK, page + ": " + response.StatusCode);
                    Assert.Contains(DateLabel(html), new[] { before, DateTime.Now.ToLongDateString() });
                    var hrefs = Regex.Matches(html, "<a [^>]*href=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
                    // Assert.Equal compares sequences, so order and count must match too. Hrefs
                    // not starting with "/" are left out of this check.
                    Assert.Equal(samples, hrefs.Where(h => h.StartsWith("/")));
                    // A relative href resolves against its own page's URL; for example, "B.aspx"
                    // on page "Sub/A.aspx" becomes base + "Sub/B.aspx".
                    foreach (var href in hrefs) links.Add(new Uri(new Uri(site.Http.BaseAddress, page), href));
                }
                foreach (var link in links)
                    Assert.True(site.Http.GetAsync(link).Result.StatusCode == HttpStatusCode.OK, link.ToString());

                // A postback (a toggle image clicked) keeps the first request's date through view state.
                string first = site.Http.GetStringAsync("ValidatorServices.aspx").Result;
                // The .x/.y pair is how a browser posts an image input's click, which lets Web
                // Forms raise the toggle image's click event.
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__VIEWSTATE"] = Field(first, "__VIEWSTATE"),
                    ["__EVENTVALIDATION"] = Field(first, "__EVENTVALIDATION"),
                    ["ctl00$ContentPlaceHolder1$Services_ToggleImage.x"] = "1",
                    ["ctl00$ContentPlaceHolder1$Services_ToggleImage.y"] = "1",
                });
                var posted = site.Http.PostAsync("ValidatorServices.aspx", form).Result;
                Assert.Equal(HttpStatusCode.OK, posted.StatusCode);
                Assert.Equal(DateLabel(first), DateLabel(posted.Content.ReadAsStringAsync().Result));

                // Redirects are not followed by this client, so a redirect to an error page would
                // fail the check instead of reaching a 200.
                Assert.Equal(HttpStatusCode.NotFound, site.Http.GetAsync("NoSuchPage.aspx").Result.StatusCode);
            }
        }
    }
}
