// Stand-in for the host application's plug-in API (Brivelin.CyCore, Brivelin.CyCore.PlugIn, Brivelin.CyPlugIn),
// which can't be had here: only the members that the plug-in and the example call.
namespace Brivelin.CyCore
{
    using System;

    /// <summary>
    /// The running application; the host sets its GUID at its start.
    /// </summary>
    public static class Application
    {
        public static Guid AppGuid { get; set; }
    }

    /// <summary>
    /// A view of the host; the ViewMap of a 3D view is a ViewMap3D.
    /// </summary>
    public interface IView
    {
        object ViewMap { get; }
    }
}

namespace Brivelin.CyPlugIn
{
    using System;

    using Brivelin.CyCore.PlugIn;

    public interface IPlugIn : IDisposable
    {
        string Name { get; }

        string Description { get; }

        string Author { get; }

        string Version { get; }

        void Initialize(IPlugInHost plugInHost);
    }

    public interface IPlugInHost
    {
        void MenuAddEntry(PlugInMenuEntry menuEntry);
    }
}

namespace Brivelin.CyCore.PlugIn
{
    using System.Drawing;

    using Brivelin.CyPlugIn;

    public enum MenuCategories
    {
        File
    }

    public enum SubMenuCategories
    {
        Export
    }

    public delegate void PlugInMenuEntryClickHandler(IView activeView, string menuName);

    /// <summary>
    /// Marks a writer that supplies its own export menu entry.
    /// </summary>
    public interface IExportMenuEntryProvider
    {
    }

    /// <summary>
    /// A menu item that a plug-in hands to the host: where it goes, its text and the handler that a
    /// click calls. Position and image are not used by the stand-in.
    /// </summary>
    public class PlugInMenuEntry
    {
        public PlugInMenuEntry(IPlugIn plugIn, string text, MenuCategories category, SubMenuCategories subCategory, PlugInMenuEntryClickHandler handler, int position, Image image)
        {
            this.Text = text;
            this.Category = category;
            this.SubCategory = subCategory;
            this.Handler = handler;
        }

        public string Text { get; private set; }

        public MenuCategories Category { get; private set; }

        public SubMenuCategories SubCategory { get; private set; }

        public PlugInMenuEntryClickHandler Handler { get; private set; }
    }
}
