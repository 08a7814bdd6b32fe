/*
 * Checks Export3D's identity strings and the export menu entries it adds when initialized against
 * writers that TestHost registers. The second test feeds a mix of writers and compares the entry
 * texts in order. It then sets a specific application GUID and expects a shorter list, resetting
 * the GUID afterwards.
 */
namespace Brivelin.Plugins.Export3D.Tests
{
    using System;
    using System.Linq;

    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu.Files;

    using Xunit;

    public class PlugInTests
    {
        [Fact]
        public void IdentityComesFromTheResourcesAndTheAssembly()
        {
            Export3D plugIn = new Export3D();

            Assert.Equal("Export3D", plugIn.Name);
            Assert.StartsWith("Exports the objects of a 3D view", plugIn.Description);
            Assert.Equal("Brivelin", plugIn.Author);
            Assert.Equal(typeof(Export3D).Assembly.GetName().Version.ToString(), plugIn.Version);
        }

        [Fact]
        public void InitializeAddsAnExportEntryPerFileTypeOfEachSceneWriter()
        {
            // Only TestWriter's two descriptions and the CYG writer's file type are expected. The
            // null entry, the provider and the plain writer add nothing.
            IWriter[] writers =
            {
                null,
                new TestWriter(true, "Text scene", "Binary scene"),
                new ProviderWriter(),
                new PlainWriter(),
                new CYGObjectWriter(),
            };

            var entries = TestHost.Initialize(writers);
            Assert.Equal(new[] { "Text scene", "Binary scene", "CYG object file" }, entries.Select(entry => entry.Text));
            Assert.All(entries, entry => Assert.Equal(MenuCategories.File, entry.Category));
            Assert.All(entries, entry => Assert.Equal(SubMenuCategories.Export, entry.SubCategory));

            // With this GUID set, the same writers are expected to yield only the CYG entry.
            Brivelin.CyCore.Application.AppGuid = new Guid("{CEAF6AE1-CE17-4ED1-A817-C31012B8D6CD}");
            try
            {
                Assert.Equal(new[] { "CYG object file" }, TestHost.Initialize(writers).Select(entry => entry.Text));
            }
            finally
            {
                // Resetting the static AppGuid in finally keeps a failed assertion from leaking it
                // into other tests.
                Brivelin.CyCore.Application.AppGuid = Guid.Empty;
            }
        }

        /// <summary>
        /// This is still a scene writer with a file type, but implementing IExportMenuEntryProvider
        /// keeps "Own entry" out of the collected entries.
        /// </summary>
        private class ProviderWriter : TestWriter, IExportMenuEntryProvider
        {
            public ProviderWriter()
                : base(true, "Own entry")
            {
            }
        }

        /// <summary>
        /// It implements only IWriter, not a scene writer interface, so its file type is expected
        /// to add no entry.
        /// </summary>
        private class PlainWriter : IWriter
        {
            public FileTypeDescription[] SupportedFileTypes
            {
                get { return new[] { new FileTypeDescription("Not a scene", "txt") }; }
            }
        }
    }
}
