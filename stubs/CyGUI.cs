// Stand-in for the host application's dialog framework (Brivelin.CyGUI, Brivelin.CyGUI.Base), which can't be
// had here: only the members that the plug-in calls. The Help button has no help system behind it.
namespace Brivelin.CyGUI
{
    using System.Windows.Forms;

    using Brivelin.CyUtil.IO;

    public enum CyFileType
    {
        Unspecified
    }

    /// <summary>
    /// The system save dialog, filtered on one file type of a writer.
    /// </summary>
    public class CySaveFileDialog
    {
        private readonly SaveFileDialog dialog = new SaveFileDialog();

        public CySaveFileDialog(CyFileType fileType, IWriter writer, FileTypeDescription description)
        {
            this.dialog.Filter = string.Format("{0} (*.{1})|*.{1}", description.Description, description.Extension);
            this.dialog.DefaultExt = description.Extension;
        }

        public string InitialFile
        {
            get { return this.dialog.FileName; }
            set { this.dialog.FileName = value; }
        }

        public string ChosenFile
        {
            get { return this.dialog.FileName; }
        }

        public DialogResult ShowDialog()
        {
            return this.dialog.ShowDialog();
        }
    }
}

namespace Brivelin.CyGUI.Base
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    using Brivelin.CyUtil.Configuration;

    public enum DialogCreateFlags
    {
        OKCancelHelp
    }

    public enum UpdateDialogDataResult
    {
        Ok,
        UpdateOk,
        DataUpdateOk,
        IllegalTypeError
    }

    public interface ICyDialogDefaultsProvider
    {
        bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs);

        bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs);
    }

    /// <summary>
    /// Gives the configuration category named after the data's type; null while it does not exist and
    /// create is false.
    /// </summary>
    public class CyDialogDefaultsEventArgs : EventArgs
    {
        public CyDialogDefaultsEventArgs(CyDialogData data, bool create)
        {
            this.ConfigCategory = CyConfiguration.Current.GetCategory(data.GetType().FullName, create);
        }

        public CyConfigCategory ConfigCategory { get; private set; }
    }

    public class CyFinishDialogEventArgs : CancelEventArgs
    {
        public CyFinishDialogEventArgs(DialogResult result)
        {
            this.Result = result;
        }

        public DialogResult Result { get; private set; }
    }

    /// <summary>
    /// The data that a dialog of DialogType edits.
    /// </summary>
    [Serializable]
    public abstract class CyDialogData : ISerializable, ICloneable
    {
        protected CyDialogData()
        {
        }

        protected CyDialogData(CyDialogData source)
        {
        }

        public abstract Type DialogType { get; }

        public abstract string DialogTitle { get; }

        public abstract void CopyValuesTo(CyDialogData destination);

        public abstract object Clone();

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public void CopyValuesFrom(CyDialogData source)
        {
            source.CopyValuesTo(this);
        }

        /// <summary>
        /// Edits a copy in the dialog; on OK the copy's values come back into this object and, for a
        /// defaults provider, are written as the defaults.
        /// </summary>
        public DialogResult ShowDialog()
        {
            using (CyDialog dialog = (CyDialog)Activator.CreateInstance(this.DialogType))
            {
                dialog.Data = (CyDialogData)this.Clone();
                dialog.Text = this.DialogTitle;

                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.CopyValuesFrom(dialog.Data);

                    ICyDialogDefaultsProvider provider = this as ICyDialogDefaultsProvider;
                    if (provider != null)
                    {
                        provider.WriteDefaults(new CyDialogDefaultsEventArgs(this, true));
                    }
                }

                return result;
            }
        }
    }

    /// <summary>
    /// A dialog form with OK, Cancel and Help at its bottom right that edits Data.
    /// </summary>
    public class CyDialog : Form
    {
        public CyDialog(DialogCreateFlags flags)
        {
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button help = new Button { Text = "Help" };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

            ok.Click += this.OnOkClick;
            buttons.Controls.AddRange(new Control[] { help, cancel, ok });
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public event EventHandler<CyFinishDialogEventArgs> FinishingDialog;

        public CyDialogData Data { get; set; }

        protected virtual UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            return UpdateDialogDataResult.Ok;
        }

        /// <summary>
        /// Copies the controls into Data.
        /// </summary>
        protected void OnDialogChanged(object sender, EventArgs e)
        {
            this.UpdateDialogData(true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.UpdateDialogData(false);
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            CyFinishDialogEventArgs finish = new CyFinishDialogEventArgs(DialogResult.OK);
            if (this.FinishingDialog != null)
            {
                this.FinishingDialog(this, finish);
            }

            if (!finish.Cancel)
            {
                this.UpdateDialogData(true);
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
