/*
 * Renders the adapted control into a buffer and rewrites the markup to block listed features, then
 * writes it out. Under elevated privileges it loads from the web application a feature id list,
 * chosen by the "Scope" query value, and a config holding the action, redirect URL and farm-admin
 * exclusion. Each id found in single quotes in the markup gets one of three treatments: redirect
 * its onclick, insert a Disabled attribute, or append a script that hides it. Farm admins can be
 * exempted, and when no rewrite runs the untouched buffer is written.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Text;
using Microsoft.SharePoint;
using System.Web.UI.Adapters;
using melmeno.SharePoint.Solutions.FeatureBlocker.ApplicationPages;
using Microsoft.SharePoint.Administration;

namespace melmeno.SharePoint.Solutions.FeatureBlocker
{
    public class FeatureBlockerAdapter : ControlAdapter
    {
        /// <summary>
        /// Left unchanged when the web application has no matching feature list child, so blocking
        /// then relies on whatever it already held.
        /// </summary>
        private List<string> featureCollection;
        private TypeOfAction typeOfAction;
        private string actionUrl;
        private bool excludeFarmAdmin;
     
       
        protected override void Render(HtmlTextWriter writer)
        {
            SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                // The scope picks the child by name, e.g. Scope=Site reads
                // "FeatureCollectionSite"; a missing or empty value falls back to
                // "FeatureCollectionWeb".
                string scope = Page.Request.QueryString["Scope"];

                if(string.IsNullOrEmpty(scope)){
                    scope = "Web";
                }

                SPWebApplication webApplication = SPWebApplication.Lookup(SPContext.Current.Site.WebApplication.GetResponseUri(SPUrlZone.Default));
                FeatureCollection localScope = webApplication.GetChild<FeatureCollection>("FeatureCollection" + scope);
                if (localScope != null)
                {
                    featureCollection = localScope.Features;
                }
                FeatureBlockerConfig webSettings = webApplication.GetChild<FeatureBlockerConfig>("FeatureBlockerConfig");
                if (webSettings != null)
                {
                    typeOfAction = webSettings.Action;
                    actionUrl = webSettings.redirectUrl;
                    excludeFarmAdmin = webSettings.ExcludeFarmAdmin;
                }
            });

            StringBuilder builder = new StringBuilder();
            HtmlTextWriter innerWriter = new HtmlTextWriter(new StringWriter(builder));
            // Rendering into a private StringBuilder lets the markup be searched and edited before
            // anything reaches the real writer.
            base.Render(innerWriter);
            string htmlOutput = string.Empty;


            bool isFarmAdmin = false;


            if (this.excludeFarmAdmin)
            {
                // The admin check runs only when the config asks for the exclusion; otherwise
                // everyone is blocked.
                if (SPFarm.Local.CurrentUserIsAdministrator()) isFarmAdmin = true;
            }

            if (!isFarmAdmin)
            {
                if (featureCollection != null && featureCollection.Count > 0)
                {
                    htmlOutput = innerWriter.InnerWriter.ToString();

                    foreach (string featureId in featureCollection)
                    {
                        // Braces are stripped so "{1234}" becomes "1234", the form matched in the
                        // markup and used as the element id for hiding.
                        string featureIdText = featureId;
                        if (featureId.StartsWith("{"))
                        {
                            featureIdText = featureIdText.Replace("{", "");
                        }
                        if (featureId.EndsWith("}"))
                        {
                            featureIdText = featureIdText.Replace("}", "");
                        }

                        int featurePosition = htmlOutput.IndexOf("'" + featureIdText + "'");
                        if (featurePosition != -1)
                        {

                            // The onclick is searched only after the feature's position, so it
                            // belongs to that feature's link or a later one.
                            int startOfActionLinkPosition = htmlOutput.IndexOf("onclick=", featurePosition);

                            switch (typeOfAction)
                            {
                                case TypeOfAction.DisableWithLinkToAppPage:
                                    {
                                        // The old action spans from "onclick=" up to the next
                                        // "id=" after the feature; the case is skipped if onclick
                                        // is absent or "id=" comes first.
                                        int endOfActionLinkPosition = htmlOutput.IndexOf("id=", featurePosition);
                                        if (startOfActionLinkPosition == -1 || endOfActionLinkPosition < startOfActionLinkPosition) break;
                                        string oldAction = htmlOutput.Substring(startOfActionLinkPosition, endOfActionLinkPosition - startOfActionLinkPosition);
                                        // The redirect appends the feature id as stored, braces
                                        // included, to the configured URL.
                                        string newAction = "onClick=\"parent.location='" + actionUrl + featureId + "'\"";
                                        // Replace changes every occurrence of that exact action
                                        // text in the output, not only this one.
                                        htmlOutput = htmlOutput.Replace(oldAction, newAction);
                                        break;
                                    }
                                case TypeOfAction.Disable:
                                    {
                                        // The attribute goes in just before the character
                                        // preceding "onclick=".
                                        if (startOfActionLinkPosition != -1) htmlOutput = htmlOutput.Insert(startOfActionLinkPosition - 1, " Disabled='true' ");
                                        break;
                                    }
                                case TypeOfAction.Hide:
                                    {
                                        // The script is appended after the markup so the element
                                        // exists when it runs; it hides the element's grandparent.
                                        htmlOutput += "<script>document.getElementById('" + featureIdText + "').parentNode.parentNode.style.display = 'none';</script>";
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            // An empty result means no rewrite ran, so the original buffered render is written
            // instead.
            if (!string.IsNullOrEmpty(htmlOutput))
            {
                writer.Write(htmlOutput);
            }
            else
            {
                writer.Write(builder.ToString());
            }
        }

    }
}
