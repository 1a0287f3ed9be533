/*
 * Runs Program.Main end to end, feeding a table row and a second div on standard input and
 * comparing the captured standard output. The arguments are the scope, the action, the
 * comma-separated feature ids, the query string and an optional role.
 */
using System;
using System.IO;
using Xunit;

namespace melmeno.SharePoint.Solutions.FeatureBlocker.Tests
{
    public class FeatureBlockerAdapterTests
    {
        private const string Id = "22a9ef51-737b-4ff2-9346-694633fe4416";
        private const string Row = "<tr><td><div id='" + Id + "'><input onclick=\"go()\" id=\"b\" /></div></td></tr>";
        private const string Other = "<div id='other'></div>";

        private static string Run(params string[] args)
        {
            Console.SetIn(new StringReader(Row + Other));
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Program.Main(args);
            return output.ToString();
        }

        [Fact]
        public void DisableMarksTheBlockedFeatureGivenWithBraces()
        {
            // Braces around the id still match the bare id in the markup, and Disabled='true' is
            // inserted before onclick.
            Assert.Equal(Row.Replace(" onclick", " Disabled='true'  onclick") + Other, Run("Site", "Disable", "{" + Id + "},other", "Scope=Site"));
        }

        [Fact]
        public void HideAddsTheScriptThatHidesTheRow()
        {
            // With Web scope and an empty query, the markup stays intact and a script that hides
            // the row is appended.
            Assert.Equal(Row + Other + "<script>document.getElementById('" + Id + "').parentNode.parentNode.style.display = 'none';</script>", Run("Web", "Hide", Id, ""));
        }

        [Fact]
        public void DisableWithLinkToAppPageSendsThePageToTheRedirectUrl()
        {
            // The onclick handler is replaced by one that sends the parent to the redirect URL
            // plus the id, while the unmatched div stays unchanged.
            Assert.Equal(Row.Replace("onclick=\"go()\" ", "onClick=\"parent.location='/_layouts/Blocked.aspx?id=" + Id + "'\"") + Other, Run("Web", "DisableWithLinkToAppPage", Id + ",other", "Scope=Web"));
        }

        [Fact]
        public void PageStaysUnchangedForFarmAdministratorsAndOtherScopes()
        {
            // The farm-administrator role, together with ExcludeFarmAdmin, leaves the output
            // unchanged.
            Assert.Equal(Row + Other, Run("Site", "Disable", Id, "Scope=Site", "Farm Administrators"));
            // With Site scope, a query without Scope=Site also leaves the output unchanged.
            Assert.Equal(Row + Other, Run("Site", "Disable", Id, ""));
        }
    }
}
