/*
 * Persists, under a web application, the identifiers of the features to block, one object per
 * scope name.
 */
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;

namespace melmeno.SharePoint.Solutions.FeatureBlocker.ApplicationPages
{
    public class FeatureCollection : SPPersistedObject
    {
        [Persisted]
        public List<string> Features;

        public FeatureCollection()
        {
        }

        public FeatureCollection(string name, SPPersistedObject parent) : base(name, parent)
        {
        }
    }
}
