/*
 * Holds the blocker settings as a persisted child of a web application: the action for blocked
 * features, the redirect URL prefix and whether farm administrators are exempt.
 */
using Microsoft.SharePoint.Administration;

namespace melmeno.SharePoint.Solutions.FeatureBlocker.ApplicationPages
{
    public class FeatureBlockerConfig : SPPersistedObject
    {
        [Persisted]
        public TypeOfAction Action;
        [Persisted]
        public string redirectUrl;
        [Persisted]
        public bool ExcludeFarmAdmin;

        public FeatureBlockerConfig()
        {
        }

        public FeatureBlockerConfig(string name, SPPersistedObject parent) : base(name, parent)
        {
        }
    }
}
