/*
 * Registers one writer and file type pair as an entry in the host's File, Export submenu. The
 * host's click on that entry is passed on as a MenuEntryClick event that carries this entry and
 * the active view.
 */
namespace Brivelin.Plugins.Export3D
{
    using Brivelin.CyCore;
    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyPlugIn;
    using Brivelin.CyUtil.IO;

    public class Export3DMenuEntry
    {
        #region Constructors

        /// <summary>
        /// Creating an instance already adds the entry to the host menu, with the file type's
        /// description as its caption.
        /// </summary>
        public Export3DMenuEntry(IPlugIn plugIn, IPlugInHost plugInHost, IWriter writer, FileTypeDescription desc)
        {
            this.Writer = writer;
            this.Description = desc;

            PlugInMenuEntry menuEntry = new PlugInMenuEntry(
                                                            plugIn,
                                                            desc.Description,
                                                            MenuCategories.File,
                                                            SubMenuCategories.Export,
                                                            this.OnMenuEntryClick,
                                                            -1,
                                                            null);

            plugInHost.MenuAddEntry(menuEntry);
        }

        #endregion Constructors

        #region Delegates

        public delegate void MenuEntryClickEventHandler(Export3DMenuEntry sender, IView activeView);

        #endregion Delegates

        #region Properties

        public IWriter Writer { get; private set; }

        public FileTypeDescription Description { get; private set; }

        #endregion Properties
        public event MenuEntryClickEventHandler MenuEntryClick;
        #region Methods

        /// <summary>
        /// Called by the host on a click. It raises MenuEntryClick with this entry as sender so the
        /// subscriber can read Writer and Description; with no subscriber the click does nothing.
        /// </summary>
        private void OnMenuEntryClick(IView activeView, string menuName)
        {
            if (this.MenuEntryClick != null)
            {
                this.MenuEntryClick(this, activeView);
            }
        }

        #endregion Methods
    }
}
