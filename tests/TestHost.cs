using Xunit;

// Forms are shown one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brivelin.Plugins.Export3D.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    using Brivelin.CyCore;
    using Brivelin.CyCore.PlugIn;
    using Brivelin.CyPlugIn;
    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu.Files;
    using Brivelin.CyVisu.Public;

    /// <summary>
    /// The host's part in the tests: registers writers, collects the menu entries and answers the modal
    /// forms that a job shows.
    /// </summary>
    internal class TestHost : IPlugInHost
    {
        private static readonly string[] OptionBoxes = { "chkInternalObjects", "chkInternalLights", "chkExportSelected", "chkCombineMaterials", "chkCombineObjects" };

        private readonly List<PlugInMenuEntry> entries = new List<PlugInMenuEntry>();

        public void MenuAddEntry(PlugInMenuEntry menuEntry)
        {
            this.entries.Add(menuEntry);
        }

        /// <summary>
        /// Registers the writers as the host's only register, then returns the entries that a new
        /// Export3D hands to the host.
        /// </summary>
        public static List<PlugInMenuEntry> Initialize(params IWriter[] writers)
        {
            IORegister register = new IORegister();
            register.Writers.AddRange(writers);
            IOManager.IORegistry.Clear();
            IOManager.IORegistry.AddRange(new[] { null, register });

            TestHost host = new TestHost();
            new Export3D().Initialize(host);
            return host.entries;
        }

        /// <summary>
        /// Runs the job and, from a Timer's tick, hands each new form that it shows to the next step;
        /// a form past the steps is closed. Returns how many forms were shown.
        /// </summary>
        public static int Answer(Action job, params Action<Form>[] steps)
        {
            List<Form> seen = new List<Form>();
            Exception failure = null;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form top = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList().LastOrDefault(form => form.Visible);
                    if (top == null || seen.Contains(top))
                    {
                        return;
                    }

                    // A step runs after the tick, so that Mono's Timer goes on ticking in a modal loop that it opens.
                    seen.Add(top);
                    int step = seen.Count - 1;
                    top.BeginInvoke((MethodInvoker)(() =>
                    {
                        try
                        {
                            if (step >= steps.Length)
                            {
                                throw new InvalidOperationException("Unexpected form: " + top.Text);
                            }

                            steps[step](top);
                        }
                        catch (Exception exception)
                        {
                            failure = failure ?? exception;
                            top.Close();
                        }
                    }));
                };
                timer.Start();
                job();
            }

            if (failure != null)
            {
                throw failure;
            }

            return seen.Count;
        }

        /// <summary>
        /// Fills Mono's save dialog with the file and accepts it.
        /// </summary>
        public static void Save(Form dialog, string file)
        {
            AllControls(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            ((Button)dialog.AcceptButton).PerformClick();
        }

        /// <summary>
        /// Sets the five option boxes in their order in the options dialog.
        /// </summary>
        public static void SetOptions(Form dialog, params bool[] values)
        {
            for (int i = 0; i < OptionBoxes.Length; i++)
            {
                Control<CheckBox>(dialog, OptionBoxes[i]).Checked = values[i];
            }
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The text of a message box, which Mono shows as a Form of its own.
        /// </summary>
        public static string Message(Form messageBox)
        {
            return (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in AllControls(child))
                {
                    yield return inner;
                }
            }
        }
    }

    internal class TestView : IView
    {
        public TestView(object viewMap)
        {
            this.ViewMap = viewMap;
        }

        public object ViewMap { get; private set; }
    }

    /// <summary>
    /// A scene writer that writes nothing and returns the result it is given.
    /// </summary>
    internal class TestWriter : ISceneNodeWriter
    {
        private readonly bool result;

        public TestWriter(bool result, params string[] descriptions)
        {
            this.result = result;
            this.SupportedFileTypes = descriptions.Select(text => new FileTypeDescription(text, "tst")).ToArray();
        }

        public FileTypeDescription[] SupportedFileTypes { get; private set; }

        public bool Write(ISceneNode sceneNode, string fileName)
        {
            return this.result;
        }
    }
}
