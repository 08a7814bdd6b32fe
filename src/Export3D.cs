/*
 * Adds one export menu entry for each file type of each qualifying scene-node writer in the IO
 * registry, and performs the export when such an entry is clicked. Initialize builds the entries
 * and routes their clicks to one static handler. The handler reads the chosen writer and file type
 * from the clicked entry. It asks for a file name and fills an Export3DOptions from stored
 * defaults and the options dialog. It then exports cloned, filtered copies of the 3D view's scene
 * nodes, so the live scene is never altered, and disposes the copies afterwards.
 */
namespace Brivelin.Plugins.Export3D
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    using Brivelin.CyCore;
    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyGUI;
    using Brivelin.CyGUI.Base;
    using Brivelin.CyPlugIn;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu;
    using Brivelin.CyVisu.Collections;
    using Brivelin.CyVisu.Files;
    using Brivelin.CyVisu.Public;
    using Brivelin.Plugins.Export3D.Collections;

    public class Export3D : IPlugIn
    {
        #region Fields

        private readonly string description;
        private readonly string pluginAuthor;
        private readonly string pluginName;
        private readonly string pluginVersion;

        /// <summary>
        /// Holds every entry made by Initialize, together with its subscription to
        /// OnMenuEntryClick, for as long as the plugin exists.
        /// </summary>
        private readonly Export3DMenuEntryList menuList;

        #endregion Fields

        #region Constructors

        public Export3D()
        {
            // get plugin info from resource file
            this.pluginName = ResourceHelper.GetString("strPlugInName");
            this.description = ResourceHelper.GetString("strPlugInDescription");
            this.pluginAuthor = ResourceHelper.GetString("strPluginAuthor");
            // Version.ToString() yields all four parts of the assembly version, for example
            // 2.1.0.0.
            this.pluginVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.menuList = new Export3DMenuEntryList();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Walks each register and each writer, skipping null slots. A qualifying writer with three
        /// supported file types yields three entries, all sharing that writer and the same click
        /// handler.
        /// </summary>
        public void Initialize(IPlugInHost plugInHost)
        {
            foreach (IORegister ioRegister in IOManager.IORegistry)
            {
                if (ioRegister == null)
                {
                    continue;
                }

                foreach (IWriter writer in ioRegister.Writers)
                {
                    if (writer == null)
                    {
                        continue;
                    }

                    // A writer qualifies when it writes scene nodes and does not provide its own
                    // export menu entries. It must also meet one further test: either the running
                    // application id matches none of the listed ids, or the writer is a
                    // CYGObjectWriter. So under a listed id, only CYGObjectWriter is offered.
                    if ((writer is ISceneNodeWriter) &&
                        !(writer is IExportMenuEntryProvider) &&
                        (!(Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{04BE5A2B-16D2-489d-A514-F3A2D7924A82}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{DF09004C-5F0E-4455-83C7-812F73887D42}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{1C65E4A9-E199-4E8A-9DB7-0F2057DF546D}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{CEAF6AE1-CE17-4ED1-A817-C31012B8D6CD}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{6CF28006-A89C-479F-BF15-0305E73494BD}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{2F674A83-8266-4C8C-BB58-FDCA33E4DB55}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{0CD5A5E1-8DF4-45C2-BD14-ECD3A4E508EC}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{41D368FE-BEC2-4018-BBB4-7585E568EE39}")) ||
                           Brivelin.CyCore.Application.AppGuid.Equals(new Guid("{4D1A0101-17A2-4fca-9119-4734EDBDA12D}"))) ||
                         (writer is CYGObjectWriter)))
                    {
                        foreach (FileTypeDescription description in writer.SupportedFileTypes)
                        {
                            Export3DMenuEntry menuEntry = new Export3DMenuEntry(this, plugInHost, writer, description);
                            // The handler is static, so it relies on the sender argument to know
                            // which writer and file type were clicked.
                            menuEntry.MenuEntryClick += OnMenuEntryClick;

                            this.menuList.Add(menuEntry);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
        }

        #endregion Methods

        #region Properties

        #region IPlugIn Members

        public string Description
        {
            get { return this.description; }
        }

        public string Author
        {
            get { return this.pluginAuthor; }
        }

        public string Name
        {
            get { return this.pluginName; }
        }

        public string Version
        {
            get { return this.pluginVersion; }
        }

        #endregion IPlugIn Members

        #endregion Properties
        /// <summary>
        /// Recurses through the node and all its descendants, clearing internal and selected state
        /// and non-visual chunks. The exported copy then carries no view-specific marking. A null
        /// node, including a null child, ends that branch.
        /// </summary>
        private static void ResetFlags(ISceneNode sceneNode)
        {
            if (sceneNode == null)
            {
                return;
            }

            sceneNode.IsInternal = false;
            sceneNode.Selected = false;
            sceneNode.NonVisualChunks.Clear();

            for (int i = 0; i < sceneNode.ChildCount; i++)
            {
                ResetFlags(sceneNode.GetChild(i));
            }
        }
        /// <summary>
        /// Runs for every export entry; the entry passed as sender supplies the writer and file
        /// type used throughout.
        /// </summary>
        private static void OnMenuEntryClick(Export3DMenuEntry sender, IView activeView)
        {
            // Export3D has only sense for 3d-views
            ViewMap3D viewMap = (activeView != null) ? activeView.ViewMap as ViewMap3D : null;

            // Without an active view, or when the view is not 3D, the click does nothing.
            if (viewMap == null)
            {
                return;
            }

            // The selection is checked before any dialog opens so the options dialog can enable
            // the export-selected choice only when a non-internal node is selected.
            bool hasSelection = false;

            // before we start the fileDialog determine if something is selected
            foreach (ISceneNode node in viewMap.SceneGraph.Objects)
            {
                if (!node.IsInternal && node.Selected)
                {
                    hasSelection = true;

                    break;
                }
            }

            CySaveFileDialog fileDialog = new CySaveFileDialog(CyFileType.Unspecified, sender.Writer, sender.Description);

            // ask for file name
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // create exporter options
            Export3DOptions options = new Export3DOptions();
            // Stored defaults are read first, because ReadDefaults overwrites the five persisted
            // flags; the per-run values set below are not part of the defaults and so survive.
            options.ReadDefaults(new CyDialogDefaultsEventArgs(options, false));
            options.FileName = fileDialog.ChosenFile;
            options.For3DView = true;
            options.Description = sender.Description;
            options.Writer = sender.Writer;
            options.HasSelection = hasSelection;
            // For example, a chosen file C:\out\part.stl gives the logical name part.
            options.LogicalName = Path.GetFileNameWithoutExtension(fileDialog.ChosenFile);

            // show export option dialog
            if (options.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // export
            try
            {
                // build top-level scene node 
                SceneNodeList topNodes = new SceneNodeList();
                ISceneNode topLevelNode = null;
                try
                {
                    // Cameras are always skipped. An internal light is kept only when both
                    // ExportLights and ExportInternals are on. Any other internal node needs
                    // ExportInternals. With ExportSelected on, unselected nodes are dropped as
                    // well.
                    foreach (ISceneNode node in viewMap.SceneGraph.Objects)
                    {
                        if (node is ICameraNode)
                        {
                            continue;
                        }

                        if (node.IsInternal)
                        {
                            if ((node is ILightNode && !options.ExportLights) || !options.ExportInternals)
                            {
                                continue;
                            }
                        }

                        if (options.ExportSelected && !node.Selected)
                        {
                            continue;
                        }

                        // Working on a clone keeps transform baking, flag resetting and welding
                        // away from the scene shown in the view.
                        ISceneNode topNode = node.Clone(false, false);

                        // The node's transform is baked into its geometry before the flags are
                        // reset, so the written geometry sits where it appeared in the view.
                        topNode.ApplyTransformToGeometry();
                        ResetFlags(topNode);

                        topNodes.Add(topNode);
                    }

                    // nothing?
                    if (topNodes.Count == 0)
                    {
                        // When nothing passes the filter, the handler returns without writing a
                        // file or showing a message; the finally block then has nothing to
                        // dispose.
                        return;
                    }

                    // ... or something
                    if (topNodes.Count > 1)
                    {
                        // Several nodes are gathered under a new group so the writer receives a
                        // single root.
                        topLevelNode = SceneManager.CreateGroupNode();

                        foreach (ISceneNode node in topNodes)
                        {
                            topLevelNode.AddChild(node);
                        }
                    }
                    else
                    {
                        // A lone node is unwrapped while it has exactly one child. For example, if
                        // A holds only B and B holds two children, the root becomes B, and B
                        // receives the logical name.
                        topLevelNode = topNodes[0];

                        while (topLevelNode.ChildCount == 1)
                        {
                            topLevelNode = topLevelNode.GetChild(0);
                        }
                    }

                    topLevelNode.Name = options.LogicalName;

                    if (options.CombineMaterials)
                    {
                        // Materials are welded before geometry, and both act on the whole tree
                        // under the chosen root.
                        topLevelNode.WeldMaterials();
                    }

                    if (options.CombineObjects)
                    {
                        topLevelNode.WeldGeometry();
                    }

                    // write
                    bool result = false;
                    // A writer that is not an ISceneNodeWriter leaves result false and is treated
                    // the same as a failed write.
                    if (options.Writer is ISceneNodeWriter)
                    {
                        result = ((ISceneNodeWriter)options.Writer).Write(topLevelNode, options.FileName);
                    }

                    if (!result)
                    {
                        // Throwing routes a failed write into the same log entry and warning as
                        // any other export error.
                        throw new BaseInvalidOperationException("'ISceneNodeWriter.Write' failed.");
                    }
                }
                finally
                {
                    // The group made for several nodes holds all the clones. Otherwise each clone
                    // in topNodes is disposed, which also reaches a node unwrapped from it.
                    if (topLevelNode != null && topNodes.Count > 1)
                    {
                        SceneManager.DisposeSceneNode(topLevelNode);
                    }
                    else
                    {
                        foreach (ISceneNode node in topNodes)
                        {
                            SceneManager.DisposeSceneNode(node);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only node building, writing and disposal are covered here; both dialogs above
                // run outside this try.
                Logging.Log(null, exception);

                MessageBox.Show(
                                ResourceHelper.GetString("strExportErrorFailure"),
                                ResourceHelper.GetString("strExportErrorTitle"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
        }
    }
}
