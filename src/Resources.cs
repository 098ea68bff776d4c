using System.Resources;

namespace TeSysTResources.Properties
{
    /// <summary>
    /// Texts of the dialogs, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        internal static readonly ResourceManager ResourceManager = new ResourceManager(typeof(Resources));
    }
}
