/*
 * Runs the feature-blocker adapter outside SharePoint. Main hosts Program in an ASP.NET
 * application domain. Run then fakes a request, stores the blocked feature list and action on the
 * web application found for that request, and renders the HTML read from standard input through
 * the adapter to standard output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.Adapters;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using melmeno.SharePoint.Solutions.FeatureBlocker.ApplicationPages;

namespace melmeno.SharePoint.Solutions.FeatureBlocker
{
    public class Program : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            string appDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            // Program derives from MarshalByRefObject, so host is a proxy and Run executes inside
            // the hosted domain, where HttpContext can work.
            Program host = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", appDir);
            host.Run(args, Console.In.ReadToEnd(), Console.Out);
        }

        public void Run(string[] args, string featureList, TextWriter output)
        {
            // args[3] becomes the request's query string, and the response is written to output.
            HttpContext context = new HttpContext(new SimpleWorkerRequest("_layouts/ManageFeatures.aspx", args[3], output));
            context.User = new GenericPrincipal(new GenericIdentity("user"), args.Length > 4 ? new[] { args[4] } : null);
            // This must come before the SharePoint calls below, which read the request URL and the
            // user from HttpContext.Current.
            HttpContext.Current = context;

            SPWebApplication webApplication = SPContext.Current.Site.WebApplication;
            // One collection is kept per scope: args[0] "Site" gives the name
            // FeatureCollectionSite.
            FeatureCollection features = new FeatureCollection("FeatureCollection" + args[0], webApplication);
            features.Features = new List<string>(args[2].Split(','));
            features.Update();
            FeatureBlockerConfig config = new FeatureBlockerConfig("FeatureBlockerConfig", webApplication);
            // Enum.Parse is case-sensitive and throws on a name that is not a TypeOfAction value.
            config.Action = (TypeOfAction)Enum.Parse(typeof(TypeOfAction), args[1]);
            config.redirectUrl = "/_layouts/Blocked.aspx?id=";
            config.ExcludeFarmAdmin = true;
            config.Update();

            Page page = new Page();
            page.Controls.Add(new FeatureList { Text = featureList });
            page.ProcessRequest(context);
            context.Response.Flush();
        }
    }

    public class FeatureList : LiteralControl
    {
        /// <summary>
        /// Returning an adapter here makes the literal render through FeatureBlockerAdapter instead
        /// of writing its text directly.
        /// </summary>
        protected override ControlAdapter ResolveAdapter()
        {
            return new FeatureBlockerAdapter();
        }
    }
}
