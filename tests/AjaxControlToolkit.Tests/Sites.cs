using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tests.Shared;
using Xunit;

namespace AjaxControlToolkit.Tests
{
    /// <summary>The example page, served once for every test in the "example" collection.</summary>
    public sealed class ExampleSite : IDisposable
    {
        public readonly ServedSite Site = new ServedSite("AjaxControlToolkit.Example");
        public string Url => Site.Url + "Default.aspx";
        public void Dispose() => Site.Dispose();
    }

    [CollectionDefinition("example")]
    public class ExampleCollection : ICollectionFixture<ExampleSite> { }

    /// <summary>
    /// A site of small pages, each giving the controls one input the example doesn't: the
    /// example's bin/ and web.config with the pages the rule tests write.
    /// </summary>
    public sealed class RuleSite : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("rules").FullName;
        public readonly ServedSite Site;

        public RuleSite()
        {
            string example = Path.Combine(ServedSite.Root, "AjaxControlToolkit.Example");
            Directory.CreateDirectory(Path.Combine(_folder, "bin"));
            foreach (string dll in Directory.GetFiles(Path.Combine(example, "bin"), "*.dll"))
                File.Copy(dll, Path.Combine(_folder, "bin", Path.GetFileName(dll)));
            File.Copy(Path.Combine(example, "web.config"), Path.Combine(_folder, "web.config"));
            Site = new ServedSite(_folder);
        }

        /// <summary>Writes a page with a ScriptManager around the body; returns its url.</summary>
        public string Page(string name, string body, string script = "", string directives = "")
        {
            File.WriteAllText(Path.Combine(_folder, name),
                "<%@ Page Language=\"C#\" %>" + directives + "\n<script runat=\"server\">" + script + "</script>\n" +
                "<html><head runat=\"server\"><title></title></head><body><form id=\"form1\" runat=\"server\">" +
                "<asp:ScriptManager ID=\"SM\" runat=\"server\" />" + body + "</form></body></html>");
            return Site.Url + name;
        }

        public void WriteFile(string name, string text) => File.WriteAllText(Path.Combine(_folder, name), text);

        public void Dispose()
        {
            Site.Dispose();
            Directory.Delete(_folder, true);
        }
    }

    public static class Forms
    {
        /// <summary>Posts the page's form back with its hidden fields, changed or added to by fields.</summary>
        public static async Task<string> PostBack(HttpClient http, string url, string page, params (string, string)[] fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(page, "<input [^>]*type=\"hidden\"[^>]*>"))
                form[Attribute(input.Value, "name")] = WebUtility.HtmlDecode(Attribute(input.Value, "value"));
            foreach (var (name, value) in fields) form[name] = value;
            HttpResponseMessage response = await http.PostAsync(url, new FormUrlEncodedContent(form));
            return await response.Content.ReadAsStringAsync();
        }

        public static string Attribute(string tag, string name) => Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value;

        /// <summary>The property object of the $create of a client type, e.g. "MarqueeBehavior".</summary>
        public static string Create(string page, string type) => Regex.Match(page, @"\$create\(AjaxControlToolkit\." + type + @", (\{[^}]*\})").Groups[1].Value;

        public static string Span(string page, string id) => Regex.Match(page, "<span id=\"" + id + "\">([^<]*)</span>").Groups[1].Value;
    }
}
