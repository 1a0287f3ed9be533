using System;
using System.IO;
using Xunit;

namespace melmeno.SharePoint.Solutions.FeatureBlocker.Tests
{
    public class FeatureBlockerAdapterTests
    {
        private const string Id = "22a9ef51-737b-4ff2-9346-694633fe4416";
        private const string Other = "<div id='other'><input onclick=\"show()\" /></div>";
        private const string Row = "<tr><td><div id='" + Id + "'><input onclick=\"go()\" id=\"b\" /></div></td></tr>\n";

        private static string Run(params string[] args)
        {
            Console.SetIn(new StringReader(Other + Row));
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Program.Main(args);
            return output.ToString();
        }

        [Fact]
        public void DisableMarksTheBlockedFeatureGivenWithBraces()
        {
            Assert.Equal(Other + Row.Replace(" onclick", " Disabled='true'  onclick"), Run("Site", "Disable", "{" + Id + "}", "Scope=Site"));
        }

        [Fact]
        public void HideAddsTheScriptThatHidesTheRow()
        {
            string script = "<script>document.getElementById('" + Id + "').parentNode.parentNode.style.display = 'none';</script>";
            Assert.Equal(Other + Row.TrimEnd() + script + "\n", Run("Web", "Hide", Id, ""));
        }

        [Fact]
        public void DisableWithLinkToAppPageSendsThePageToTheRedirectUrl()
        {
            string link = "onClick=\"parent.location='/_layouts/Blocked.aspx?id=" + Id + "'\"";
            Assert.Equal(Other + Row.Replace("onclick=\"go()\" ", link), Run("Web", "DisableWithLinkToAppPage", Id, "Scope=Web"));
        }

        [Fact]
        public void PageStaysUnchangedForFarmAdministratorsAndOtherScopes()
        {
            Assert.Equal(Other + Row, Run("Site", "Disable", Id, "Scope=Site", "Farm Administrators"));
            Assert.Equal(Other + Row, Run("Site", "Disable", Id, ""));
        }
    }
}
