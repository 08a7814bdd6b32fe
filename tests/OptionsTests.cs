/*
 * Tests Export3DOptions apart from the exporter. The options are shown through
 * CyDialogData.ShowDialog, which edits a clone and copies it back only on OK. TestHost.Answer
 * hands each window to the next callback in the order the windows open. The tests also cover which
 * controls are enabled, the empty-file check, the file picker opened from the name box, defaults
 * stored in CyConfiguration.Current, copying between data objects and binary serialization.
 * Current is static and shared, so the defaults test replaces it first.
 */
namespace Brivelin.Plugins.Export3D.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;

    using Brivelin.CyGUI.Base;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Configuration;
    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu.Files;

    using Xunit;

    public class OptionsTests
    {
        [Fact]
        public void OptionsDialogShowsTheOptionsAndReturnsChangesOnlyOnOk()
        {
            // The file is only named, never written, so it does not need to exist.
            string file = Path.Combine(Path.GetTempPath(), "chosen.cyg");
            CYGObjectWriter writer = new CYGObjectWriter();
            Export3DOptions options = new Export3DOptions
            {
                Writer = writer,
                Description = writer.SupportedFileTypes[0],
                HasSelection = true,
                ExportLights = true,
                LogicalName = "chair",
            };
            bool[] enabled = null;
            bool keptOpen = false;
            string message = null;
            string fileBox = null;

            DialogResult result = DialogResult.None;
            // The callbacks take the options dialog, then the message box that OK raises while no
            // file is set, then the save dialog that the mouse-down opens.
            TestHost.Answer(
                () => result = options.ShowDialog(),
                dialog =>
                {
                    // With For3DView unset, the internal-lights box is expected to be disabled,
                    // while the selection box is enabled because HasSelection is true; the box's
                    // checked state follows ExportLights.
                    enabled = new[] { Box(dialog, "chkInternalLights").Enabled, Box(dialog, "chkExportSelected").Enabled, Box(dialog, "chkInternalLights").Checked };
                    ((Button)dialog.AcceptButton).PerformClick();
                    // An empty file name must keep the dialog open, so DialogResult is still None
                    // after OK.
                    keptOpen = dialog.DialogResult == DialogResult.None;

                    TextBox fileName = TestHost.Control<TextBox>(dialog, "txtFileName");
                    // OnMouseDown is protected, so reflection raises it: a single left click at
                    // point (2, 2) with no wheel delta.
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                                   .Invoke(fileName, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
                    fileBox = fileName.Text;
                    Box(dialog, "chkCombineObjects").Checked = false;
                    ((Button)dialog.CancelButton).PerformClick();
                },
                messageBox =>
                {
                    message = TestHost.Message(messageBox);
                    messageBox.Close();
                },
                dialog => TestHost.Save(dialog, file));

            // Cancel discards the picked file and the cleared combine box, so the options keep an
            // empty FileName and CombineObjects stays true.
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal(new[] { false, true, true }, enabled);
            Assert.True(keptOpen);
            Assert.Equal(ResourceHelper.GetString("strExportEnterFileName"), message);
            Assert.Equal(file, fileBox);
            Assert.Equal(string.Empty, options.FileName);
            Assert.True(options.CombineObjects);

            // Swapping the two flags swaps which box is enabled, and the preset file lets OK close
            // the dialog and bring back the changed values.
            options.For3DView = true;
            options.HasSelection = false;
            options.FileName = file;
            TestHost.Answer(
                () => result = options.ShowDialog(),
                dialog =>
                {
                    enabled = new[] { Box(dialog, "chkInternalLights").Enabled, Box(dialog, "chkExportSelected").Enabled };
                    Box(dialog, "chkCombineObjects").Checked = false;
                    TestHost.Control<TextBox>(dialog, "txtLogicalName").Text = "table";
                    ((Button)dialog.AcceptButton).PerformClick();
                });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { true, false }, enabled);
            Assert.False(options.CombineObjects);
            Assert.Equal("table", options.LogicalName);
            Assert.Equal(file, options.FileName);
        }

        [Fact]
        public void ConfirmedFlagsAreTheNextDefaults()
        {
            // A new configuration keeps categories written by other tests from being read here.
            CyConfiguration.Current = new CyConfiguration();
            Export3DOptions options = new Export3DOptions { ExportSelected = true, CombineObjects = false, FileName = "chosen.cyg", LogicalName = "chair" };

            // With no stored category, ReadDefaults is expected to return false and still set the
            // flags to false, false, false, true, true, replacing the true and false given above.
            Assert.False(options.ReadDefaults(new CyDialogDefaultsEventArgs(options, false)));
            Assert.Equal(new[] { false, false, false, true, true }, Flags(options));

            TestHost.Answer(
                () => options.ShowDialog(),
                dialog =>
                {
                    // The preset file name lets OK close the dialog, and because the options are a
                    // defaults provider, OK also writes the flags into a new category.
                    TestHost.SetOptions(dialog, true, true, true, false, true);
                    ((Button)dialog.AcceptButton).PerformClick();
                });

            Export3DOptions next = new Export3DOptions();
            Assert.True(next.ReadDefaults(new CyDialogDefaultsEventArgs(next, false)));
            Assert.Equal(new[] { true, true, true, false, true }, Flags(next));
            // Only the flags are expected back as defaults; the logical name is not carried over.
            Assert.Equal(string.Empty, next.LogicalName);
        }

        [Fact]
        public void CopiesKeepEveryFieldAndSerializationKeepsTheStoredOnes()
        {
            CYGObjectWriter writer = new CYGObjectWriter();
            Export3DOptions source = new Export3DOptions
            {
                FileName = "chair.cyg",
                For3DView = true,
                ExportInternals = true,
                ExportLights = true,
                ExportSelected = false,
                HasSelection = true,
                Description = writer.SupportedFileTypes[0],
                Writer = writer,
                CombineMaterials = false,
                CombineObjects = false,
                LogicalName = "chair",
            };

            object copy = source.Clone();
            // Assert.Equal on the Writer and Description properties compares references, so the
            // clone must share the same instances.
            foreach (PropertyInfo property in typeof(Export3DOptions).GetProperties())
            {
                Assert.Equal(property.GetValue(source), property.GetValue(copy));
            }

            Assert.Throws<BaseArgumentNullException>(() => source.CopyValuesTo(null));
            // Copying into a data object of another type must fail rather than copy nothing.
            Assert.Throws<BaseInvalidOperationException>(() => source.CopyValuesTo(new OtherData()));

            using (MemoryStream stream = new MemoryStream())
            {
                // Only the five flags and the logical name are checked after the round trip.
                new BinaryFormatter().Serialize(stream, source);
                stream.Position = 0;
                Export3DOptions read = (Export3DOptions)new BinaryFormatter().Deserialize(stream);

                Assert.Equal(Flags(source), Flags(read));
                Assert.Equal("chair", read.LogicalName);
            }
        }

        private static CheckBox Box(Form dialog, string name)
        {
            return TestHost.Control<CheckBox>(dialog, name);
        }

        private static bool[] Flags(Export3DOptions options)
        {
            // This order matches the order that TestHost.SetOptions takes.
            return new[] { options.ExportInternals, options.ExportLights, options.ExportSelected, options.CombineMaterials, options.CombineObjects };
        }

        /// <summary>
        /// The smallest CyDialogData of a different type, used only as a wrong destination for
        /// CopyValuesTo.
        /// </summary>
        [Serializable]
        private class OtherData : CyDialogData
        {
            public override Type DialogType => typeof(CyDialog);

            public override string DialogTitle => string.Empty;

            public override void CopyValuesTo(CyDialogData destination)
            {
            }

            public override object Clone() => new OtherData();
        }
    }
}
