/*
 * Drives the export menu entry end to end through TestHost. It opens the save dialog, picks a
 * file, sets the five option boxes and confirms, then reads the written CYG text back. Each test
 * works on a fresh folder and a sample scene built like the example host's, except that the
 * selected chair wraps a single seat group. The tests check that the option flags decide which
 * objects are written, that the view's own nodes stay unchanged, and that failures surface only as
 * a message box.
 */
namespace Brivelin.Plugins.Export3D.Tests
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyVisu;
    using Brivelin.CyVisu.Files;
    using Brivelin.CyVisu.Public;

    using Xunit;

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its
    /// own folder and scene.
    /// </summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format has no hyphens, which keeps parallel or leftover runs from sharing
        /// a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "export3d-" + Guid.NewGuid().ToString("N"));

        private readonly ViewMap3D viewMap = new ViewMap3D();

        public ExportTests()
        {
            Directory.CreateDirectory(this.folder);

            SceneNode table = new SceneNode { Name = "Table" };
            table.AddChild(new SceneNode { Name = "Top" });
            table.AddChild(new SceneNode { Name = "Leg" });

            // The selected chair is a one-child group around its seat.
            SceneNode seat = new SceneNode { Name = "Seat" };
            seat.AddChild(new SceneNode { Name = "Back" });
            seat.AddChild(new SceneNode { Name = "Legs" });
            SceneNode chair = new SceneNode { Name = "Chair", Selected = true };
            chair.AddChild(seat);

            this.viewMap.SceneGraph.Objects.AddRange(new ISceneNode[]
            {
                new CameraNode { Name = "Camera" },
                new LightNode { Name = "Lamp", IsInternal = true },
                new SceneNode { Name = "Helper", IsInternal = true },
                table,
                chair,
            });
        }

        public void Dispose()
        {
            // The recursive delete also removes any files that a failing test left behind.
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void ExportWritesTheViewsObjectsThatTheOptionsChoose()
        {
            // With every option off, the camera, the internal lamp and the internal helper are
            // left out, while Table and Chair keep their subtrees under the root line "scene".
            Assert.Equal(
                new[] { "scene", "  Table", "    Top", "    Leg", "  Chair", "    Seat", "      Back", "      Legs" },
                this.Export(false, false, false, false, false));
            Assert.Equal(
                new[] { "scene", "  Helper", "  Table", "    Top", "    Leg", "  Chair", "    Seat", "      Back", "      Legs" },
                this.Export(true, false, false, false, false));
            // The lamp appears only when both the first (internals) and second (lights) flags are
            // on; the camera is never written.
            Assert.Equal(
                new[] { "scene", "  Lamp", "  Helper", "  Table", "    Top", "    Leg", "  Chair", "    Seat", "      Back", "      Legs" },
                this.Export(true, true, false, true, false));
            // With only the selected flag on, just the chair is exported, and its one-child groups
            // are expected to be unwrapped so that Back and Legs sit directly under the root.
            Assert.Equal(new[] { "scene", "  Back", "  Legs" }, this.Export(false, false, true, false, false));
            // Combining objects welds everything into the root, and welding clears its children,
            // so only the root line is left.
            Assert.Equal(new[] { "scene" }, this.Export(false, false, false, false, true));

            ISceneNode lamp = this.viewMap.SceneGraph.Objects[1];
            ISceneNode chair = this.viewMap.SceneGraph.Objects[4];
            Assert.Equal(new[] { "Lamp", "Chair", "Seat" }, new[] { lamp.Name, chair.Name, chair.GetChild(0).Name });
            Assert.True(lamp.IsInternal);
            Assert.True(chair.Selected);
            // Welding or unwrapping the view's own nodes would have removed these children and
            // parents, so this check shows that each export leaves the originals as they were.
            Assert.Equal(2, this.viewMap.SceneGraph.Objects[3].ChildCount);
        }

        [Fact]
        public void FailedOrCancelledExportsWriteNothingAndThrowNothing()
        {
            PlugInMenuEntry entry = TestHost.Initialize(new CYGObjectWriter())[0];
            string file = Path.Combine(this.folder, "scene.cyg");

            // A view whose ViewMap is not a ViewMap3D is expected to open nothing; the later cases
            // close the save dialog, or cancel the options dialog, and the file must still not
            // exist.
            Assert.Equal(0, TestHost.Answer(() => entry.Handler(new TestView(new object()), entry.Text)));
            Assert.Equal(1, TestHost.Answer(() => entry.Handler(new TestView(this.viewMap), entry.Text), dialog => dialog.Close()));
            Assert.Equal(2, TestHost.Answer(
                () => entry.Handler(new TestView(this.viewMap), entry.Text),
                dialog => TestHost.Save(dialog, file),
                dialog => ((Button)dialog.CancelButton).PerformClick()));
            Assert.False(File.Exists(file));

            string unwritable = Path.Combine(this.folder, "missing", "scene.cyg");
            // Writing into a folder that does not exist and using the TestWriter made with false
            // must both end in the same failure message rather than an exception.
            Assert.Equal(ResourceHelper.GetString("strExportErrorFailure"), this.ExportError(entry, unwritable));

            entry = TestHost.Initialize(new TestWriter(false, "Failing scene"))[0];
            Assert.Equal(ResourceHelper.GetString("strExportErrorFailure"), this.ExportError(entry, file));
        }

        /// <summary>
        /// The flags follow the order ExportInternals, ExportLights, ExportSelected,
        /// CombineMaterials, CombineObjects.
        /// </summary>
        private string[] Export(params bool[] options)
        {
            PlugInMenuEntry entry = TestHost.Initialize(new CYGObjectWriter())[0];
            string file = Path.Combine(this.folder, "scene.cyg");
            TestHost.Answer(
                () => entry.Handler(new TestView(this.viewMap), entry.Text),
                dialog => TestHost.Save(dialog, file),
                dialog =>
                {
                    TestHost.SetOptions(dialog, options);
                    ((Button)dialog.AcceptButton).PerformClick();
                });

            string[] lines = File.ReadAllLines(file);
            // Every call reuses the same file name, so deleting the file makes a later export that
            // writes nothing fail in ReadAllLines instead of reading stale lines.
            File.Delete(file);
            return lines;
        }

        /// <summary>
        /// Returns the text of the message box that opens after OK, or null if none opens.
        /// </summary>
        private string ExportError(PlugInMenuEntry entry, string file)
        {
            string message = null;
            TestHost.Answer(
                () => entry.Handler(new TestView(this.viewMap), entry.Text),
                dialog => TestHost.Save(dialog, file),
                dialog => ((Button)dialog.AcceptButton).PerformClick(),
                messageBox =>
                {
                    message = TestHost.Message(messageBox);
                    messageBox.Close();
                });
            return message;
        }
    }
}
