// A stand-in for SharePoint's API: only the members this project calls, kept in memory.
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public static class SPSecurity
    {
        /// <summary>
        /// This stub runs the delegate under the caller's identity, whereas SharePoint runs it with
        /// the application pool account's rights.
        /// </summary>
        public static void RunWithElevatedPrivileges(Action code)
        {
            code();
        }
    }

    public class SPContext
    {
        public static SPContext Current = new SPContext();
        public SPSite Site = new SPSite();
    }

    public class SPSite
    {
        public SPWebApplication WebApplication
        {
            get { return SPWebApplication.Lookup(HttpContext.Current.Request.Url); }
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public enum SPUrlZone
    {
        Default
    }

    public class PersistedAttribute : Attribute
    {
    }

    public class SPPersistedObject
    {
        private Dictionary<string, SPPersistedObject> children = new Dictionary<string, SPPersistedObject>();
        private string name;
        private SPPersistedObject parent;

        public SPPersistedObject()
        {
        }

        public SPPersistedObject(string name, SPPersistedObject parent)
        {
            this.name = name;
            this.parent = parent;
        }

        public void Update()
        {
            parent.children[name] = this;
        }

        public T GetChild<T>(string name) where T : SPPersistedObject
        {
            return children.ContainsKey(name) ? (T)children[name] : null;
        }
    }

    public class SPWebApplication : SPPersistedObject
    {
        private static Dictionary<Uri, SPWebApplication> webApplications = new Dictionary<Uri, SPWebApplication>();
        private Uri responseUri;

        public static SPWebApplication Lookup(Uri requestUri)
        {
            Uri uri = new Uri(requestUri.GetLeftPart(UriPartial.Authority));
            if (!webApplications.ContainsKey(uri))
            {
                webApplications[uri] = new SPWebApplication { responseUri = uri };
            }
            return webApplications[uri];
        }

        public Uri GetResponseUri(SPUrlZone zone)
        {
            return responseUri;
        }
    }

    public class SPFarm
    {
        public static SPFarm Local = new SPFarm();

        public bool CurrentUserIsAdministrator()
        {
            // This stub checks whether the request user holds the role "Farm Administrators",
            // whereas SharePoint checks membership in the farm administrators group.
            return HttpContext.Current.User.IsInRole("Farm Administrators");
        }
    }
}
