/*
 * Edits the Export3DOptions held in Data through checkboxes, a read-only file-name box and a
 * logical-name box. UpdateDialogData copies values in either direction, and each edit reports a
 * change through OnDialogChanged. Clicking the file-name box opens a save dialog for the options'
 * writer and file type, and closing with OK is refused while the file name is empty.
 */
namespace Brivelin.Plugins.Export3D
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using Brivelin.CyGUI;
    using Brivelin.CyGUI.Base;
    using Brivelin.CyUtil.IO;

    using Infragistics.Win.Misc;

    public class Export3DOptionsDialog : CyDialog
    {
        #region Constructors

        /// <summary>
        /// Handlers are attached after InitializeComponent, so the designer's initial checked state
        /// on the lights box raises no change notification.
        /// </summary>
        public Export3DOptionsDialog()
            : base(DialogCreateFlags.OKCancelHelp)
        {
            this.InitializeComponent();

            this.chkInternalObjects.CheckedChanged += this.OnDialogChanged;
            this.chkInternalLights.CheckedChanged += this.OnDialogChanged;
            this.textBoxFileName.MouseDown += this.textBoxFileName_MouseDown;
            this.chkExportSelected.CheckedChanged += this.OnDialogChanged;
            this.FinishingDialog += this.Export3DOptionsDialog_FinishingDialog;
            this.chkCombineMaterials.CheckedChanged += this.OnDialogChanged;
            this.chkCombineObjects.CheckedChanged += this.OnDialogChanged;
            this.textBoxLogicalName.TextChanged += this.OnDialogChanged;
        }

        #endregion Constructors

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A call that arrives while a transfer is under way returns Ok at once, so setting
        /// controls below cannot start a nested transfer. Data of the wrong type is reported as
        /// IllegalTypeError.
        /// </summary>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            if (this.updatingDialogData)
            {
                return UpdateDialogDataResult.Ok;
            }

            if (this.Data as Export3DOptions == null)
            {
                return UpdateDialogDataResult.IllegalTypeError;
            }

            this.updatingDialogData = true;

            UpdateDialogDataResult returnResult;

            // True copies controls into Data and returns UpdateOk; false fills the controls from
            // Data and returns DataUpdateOk.
            if (updateDialogData)
            {
                (this.Data as Export3DOptions).FileName = this.textBoxFileName.Text;
                (this.Data as Export3DOptions).ExportInternals = this.chkInternalObjects.Checked;
                (this.Data as Export3DOptions).ExportLights = this.chkInternalLights.Checked;
                (this.Data as Export3DOptions).ExportSelected = this.chkExportSelected.Checked;
                (this.Data as Export3DOptions).CombineMaterials = this.chkCombineMaterials.Checked;
                (this.Data as Export3DOptions).CombineObjects = this.chkCombineObjects.Checked;
                (this.Data as Export3DOptions).LogicalName = this.textBoxLogicalName.Text;

                returnResult = UpdateDialogDataResult.UpdateOk;
            }
            else
            {
                this.textBoxFileName.Text = (this.Data as Export3DOptions).FileName;
                this.chkInternalObjects.Checked = (this.Data as Export3DOptions).ExportInternals;
                this.chkInternalLights.Checked = (this.Data as Export3DOptions).ExportLights;
                // The lights checkbox is enabled only for a 3D view, and the export-selected
                // checkbox only when something is selected; a disabled checkbox still keeps its
                // checked value.
                this.chkInternalLights.Enabled = (this.Data as Export3DOptions).For3DView;
                this.chkExportSelected.Checked = (this.Data as Export3DOptions).ExportSelected;
                this.chkExportSelected.Enabled = (this.Data as Export3DOptions).HasSelection;
                this.chkCombineMaterials.Checked = (this.Data as Export3DOptions).CombineMaterials;
                this.chkCombineObjects.Checked = (this.Data as Export3DOptions).CombineObjects;
                this.textBoxLogicalName.Text = (this.Data as Export3DOptions).LogicalName;

                returnResult = UpdateDialogDataResult.DataUpdateOk;
            }

            this.updatingDialogData = false;

            return returnResult;
        }

        /// <summary>
        /// The box is read-only, so a mouse press is the only way to change the file name. The
        /// current name is offered as the initial file only when it names an existing file.
        /// </summary>
        private void textBoxFileName_MouseDown(object sender, MouseEventArgs e)
        {
            Export3DOptions options = this.Data as Export3DOptions;
            if (options == null)
            {
                return;
            }

            // init a fileDialog with the initialFile
            CySaveFileDialog fileDialog = new CySaveFileDialog(CyFileType.Unspecified, options.Writer, options.Description);
            if (options.FileName != null && options.FileName.Length > 0 && File.Exists(options.FileName))
            {
                fileDialog.InitialFile = options.FileName;
            }

            // ask for file name
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                this.textBoxFileName.Text = fileDialog.ChosenFile;
                // The file-name box has no TextChanged handler, so the change is reported here
                // explicitly.
                this.OnDialogChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Pressing OK with an empty file name shows a warning and cancels closing; Cancel is never
        /// blocked.
        /// </summary>
        private void Export3DOptionsDialog_FinishingDialog(object sender, CyFinishDialogEventArgs e)
        {
            if (e.Result == DialogResult.OK && this.textBoxFileName.Text.Length == 0)
            {
                MessageBox.Show(
                                ResourceHelper.GetString("strExportEnterFileName"),
                                ResourceHelper.GetString("strExportErrorTitle"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Several controls use resource keys that differ from their field names, such as
        /// grpOptions and txtFileName, and ApplyResources looks them up by those keys. The designer
        /// checks the lights box, but UpdateDialogData later overwrites it from Data.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Export3DOptionsDialog));
            this.lblFileName = new Label();
            this.chkInternalObjects = new CheckBox();
            this.chkInternalLights = new CheckBox();
            this.gbOptions = new UltraGroupBox();
            this.chkCombineObjects = new CheckBox();
            this.chkCombineMaterials = new CheckBox();
            this.chkExportSelected = new CheckBox();
            this.textBoxFileName = new TextBox();
            this.lblLogicalName = new Label();
            this.textBoxLogicalName = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.gbOptions)).BeginInit();
            this.gbOptions.SuspendLayout();
            this.SuspendLayout();

            //
            // lblFileName
            //
            resources.ApplyResources(this.lblFileName, "lblFileName");
            this.lblFileName.Name = "lblFileName";

            //
            // chkInternalObjects
            //
            resources.ApplyResources(this.chkInternalObjects, "chkInternalObjects");
            this.chkInternalObjects.Name = "chkInternalObjects";

            //
            // chkInternalLights
            //
            this.chkInternalLights.Checked = true;
            this.chkInternalLights.CheckState = CheckState.Checked;
            resources.ApplyResources(this.chkInternalLights, "chkInternalLights");
            this.chkInternalLights.Name = "chkInternalLights";

            //
            // gbOptions
            //
            this.gbOptions.Controls.Add(this.textBoxLogicalName);
            this.gbOptions.Controls.Add(this.lblLogicalName);
            this.gbOptions.Controls.Add(this.chkCombineObjects);
            this.gbOptions.Controls.Add(this.chkCombineMaterials);
            this.gbOptions.Controls.Add(this.chkExportSelected);
            this.gbOptions.Controls.Add(this.chkInternalLights);
            this.gbOptions.Controls.Add(this.chkInternalObjects);
            resources.ApplyResources(this.gbOptions, "grpOptions");
            this.gbOptions.Name = "grpOptions";

            //
            // chkCombineObjects
            //
            resources.ApplyResources(this.chkCombineObjects, "chkCombineObjects");
            this.chkCombineObjects.Name = "chkCombineObjects";

            //
            // chkCombineMaterials
            //
            resources.ApplyResources(this.chkCombineMaterials, "chkCombineMaterials");
            this.chkCombineMaterials.Name = "chkCombineMaterials";

            //
            // chkExportSelected
            //
            resources.ApplyResources(this.chkExportSelected, "chkExportSelected");
            this.chkExportSelected.Name = "chkExportSelected";

            //
            // textBoxFileName
            //
            this.textBoxFileName.BackColor = Color.White;
            this.textBoxFileName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxFileName.Cursor = Cursors.Hand;
            resources.ApplyResources(this.textBoxFileName, "txtFileName");
            this.textBoxFileName.Name = "txtFileName";
            this.textBoxFileName.ReadOnly = true;

            //
            // lblLogicalName
            //
            resources.ApplyResources(this.lblLogicalName, "lblLogicalName");
            this.lblLogicalName.Name = "lblLogicalName";

            //
            // textBoxLogicalName
            //
            resources.ApplyResources(this.textBoxLogicalName, "txtLogicalName");
            this.textBoxLogicalName.Name = "txtLogicalName";

            //
            // Export3DOptionsDialog
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.lblFileName);
            this.Name = "Export3DOptionsDialog";
            this.Controls.SetChildIndex(this.lblFileName, 0);
            this.Controls.SetChildIndex(this.gbOptions, 0);
            this.Controls.SetChildIndex(this.textBoxFileName, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gbOptions)).EndInit();
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods

        #region Fields

        private Label lblFileName;
        private CheckBox chkInternalObjects;
        private CheckBox chkInternalLights;
        private UltraGroupBox gbOptions;
        private TextBox textBoxFileName;
        private CheckBox chkExportSelected;
        private CheckBox chkCombineMaterials;
        private CheckBox chkCombineObjects;
        private Label lblLogicalName;
        private TextBox textBoxLogicalName;
        private IContainer components;
        /// <summary>
        /// True only while UpdateDialogData is moving values.
        /// </summary>
        private bool updatingDialogData;

        #endregion Fields
    }
}
