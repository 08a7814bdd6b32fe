/*
 * Gives static access to three resource sets embedded in this assembly: strings, images and ids
 * stored as strings. The static constructor creates all three managers once, before the first
 * method call.
 */
namespace Brivelin.Plugins.Export3D
{
    using System;
    using System.Drawing;
    using System.Resources;

    public sealed class ResourceHelper
    {
        #region Constructors

        static ResourceHelper()
        {
            ResourceHelper.rm = new ResourceManager("Brivelin.PlugIns.Export3D.Resources.Strings", typeof(ResourceHelper).Assembly);
            ResourceHelper.rmImages = new ResourceManager("Brivelin.PlugIns.Export3D.Resources.Images", typeof(ResourceHelper).Assembly);
            ResourceHelper.rmGuids = new ResourceManager("Brivelin.PlugIns.Export3D.Resources.Guids", typeof(ResourceHelper).Assembly);
        }

        #endregion Constructors
        #region Methods

        public static Bitmap LoadBitmap(String name)
        {
            // The stored image is copied into a new Bitmap; a missing name makes that constructor
            // throw.
            return new Bitmap((Image)ResourceHelper.rmImages.GetObject(name));
        }

        public static string GetString(string name)
        {
            // ResourceManager.GetString returns null for a name that is not found.
            return ResourceHelper.rm.GetString(name);
        }

        public static Guid GetGuid(string guidName)
        {
            // A missing entry or a string that is not a valid Guid makes the Guid constructor
            // throw.
            return new Guid(ResourceHelper.rmGuids.GetString(guidName));
        }

        #endregion Methods

        private static ResourceManager rm;

        private static ResourceManager rmImages;
        private static ResourceManager rmGuids;
    }
}
