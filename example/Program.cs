// The host's part, so that the plug-in can be started and used: a main window with File > Export and a 3D view
// of a small sample scene.
namespace Example
{
    using System;
    using System.Windows.Forms;

    using Brivelin.CyCore;
    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyPlugIn;
    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu;
    using Brivelin.CyVisu.Files;
    using Brivelin.CyVisu.Public;
    using Brivelin.Plugins.Export3D;

    /// <summary>
    /// Program is both the main window and the plug-in host: MenuAddEntry receives the plug-in's
    /// entries, and as an IView it hands its ViewMap3D to each entry's click handler.
    /// </summary>
    public class Program : Form, IPlugInHost, IView
    {
        /// <summary>
        /// Every entry from MenuAddEntry is placed under this item, which sits in the File menu.
        /// </summary>
        private readonly ToolStripMenuItem exportMenu = new ToolStripMenuItem("Export");
        private readonly ViewMap3D viewMap = new ViewMap3D();

        public Program()
        {
            SceneNode table = new SceneNode { Name = "Table" };
            table.AddChild(new SceneNode { Name = "Table top" });
            table.AddChild(new SceneNode { Name = "Table leg" });
            // The sample mixes a camera, an internal light, an internal helper, a group with two
            // children and a selected object, so the export options have cases to choose between.
            this.viewMap.SceneGraph.Objects.AddRange(new ISceneNode[]
            {
                new CameraNode { Name = "Camera" },
                new LightNode { Name = "Lamp", IsInternal = true },
                new SceneNode { Name = "Helper", IsInternal = true },
                table,
                new SceneNode { Name = "Chair", Selected = true },
            });

            ListBox objects = new ListBox { Dock = DockStyle.Fill };
            foreach (ISceneNode node in this.viewMap.SceneGraph.Objects)
            {
                // Only top-level objects are listed, each tagged with its flags; the table's two
                // children do not appear.
                objects.Items.Add(node.Name + (node.IsInternal ? " (internal)" : string.Empty) + (node.Selected ? " (selected)" : string.Empty));
            }

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("File");
            fileMenu.DropDownItems.Add(this.exportMenu);
            menu.Items.Add(fileMenu);

            this.Text = "3D view";
            this.Controls.Add(objects);
            // WinForms docks the control added last first, so the menu takes the top edge and the
            // list fills the remaining space.
            this.Controls.Add(menu);
            this.MainMenuStrip = menu;
        }

        public object ViewMap
        {
            get { return this.viewMap; }
        }

        public void MenuAddEntry(PlugInMenuEntry menuEntry)
        {
            // Category and SubCategory are ignored, so every entry lands under File > Export; a
            // click passes this window as the active view and the entry's text as the menu name.
            this.exportMenu.DropDownItems.Add(menuEntry.Text, null, (sender, e) => menuEntry.Handler(this, menuEntry.Text));
        }

        /// <summary>
        /// WinForms and its common dialogs, such as the save dialog, need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The CYG writer is added to IOManager.IORegistry before the plug-in's Initialize is
            // called.
            IORegister register = new IORegister();
            register.Writers.Add(new CYGObjectWriter());
            IOManager.IORegistry.Add(register);

            // The inner using disposes the window before the plug-in, once Run returns.
            using (Export3D plugIn = new Export3D())
            using (Program window = new Program())
            {
                // Initialize runs before Run, so the plug-in's menu entries exist before the
                // window first shows.
                plugIn.Initialize(window);
                System.Windows.Forms.Application.Run(window);
            }
        }
    }
}
