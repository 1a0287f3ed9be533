/*
 * Treatments for blocked features, chosen by name through Enum.Parse in Program.
 */
namespace melmeno.SharePoint.Solutions.FeatureBlocker.ApplicationPages
{
    public enum TypeOfAction
    {
        Disable,
        Hide,
        DisableWithLinkToAppPage
    }
}
