/*
 * Carries export settings between the click handler, the options dialog and the configuration
 * store. Five flags are persisted as defaults through ReadDefaults and WriteDefaults. The
 * serialized form holds those five flags plus the logical name. File name, writer, file type,
 * 3D-view state and selection state are set per run by the caller. CopyValuesTo copies all eleven
 * fields, and Clone goes through the copy constructor. DialogType names Export3DOptionsDialog as
 * the editor the dialog framework opens.
 */
namespace Brivelin.Plugins.Export3D
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows.Forms;

    using Brivelin.CyGUI.Base;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Configuration;
    using Brivelin.CyUtil.IO;

    [Serializable]
    public class Export3DOptions : CyDialogData, ICyDialogDefaultsProvider
    {
        #region Fields

        private string fileName = "";
        /// <summary>
        /// Enables the lights checkbox in the dialog; the click handler always sets it to true.
        /// </summary>
        private bool for3DView;
        /// <summary>
        /// The initializers on this and the following flags last only until ReadDefaults runs,
        /// which replaces all five persisted flags.
        /// </summary>
        private bool exportInternals;
        private bool exportLights;
        private bool exportSelected = true;
        /// <summary>
        /// Set from the view's selection before the dialog opens; it enables the export-selected
        /// checkbox.
        /// </summary>
        private bool hasSelection;
        /// <summary>
        /// The file type and writer are passed to the save-file dialog opened from the options
        /// dialog; neither is serialized or stored as a default.
        /// </summary>
        private FileTypeDescription description;
        private IWriter writer;
        private bool combineMaterials = true;
        private bool combineObjects = true;
        private string logicalName = string.Empty;

        #endregion Fields

        #region Constructors

        public Export3DOptions()
        {
        }

        /// <summary>
        /// Clone uses this constructor, so a clone gets its values through CopyValuesFrom.
        /// </summary>
        public Export3DOptions(Export3DOptions source)
            : base(source)
        {
            this.CopyValuesFrom(source);
        }

        /// <summary>
        /// Reads the six values written by GetObjectData; a missing key makes GetValue throw a
        /// SerializationException. Fields not stored keep their initializers: an empty file name,
        /// false for the 3D-view and selection flags, and a null writer and file type.
        /// </summary>
        public Export3DOptions(SerializationInfo info, StreamingContext context)
        {
            this.exportInternals = (bool)info.GetValue("ExportInternals", typeof(bool));
            this.exportLights = (bool)info.GetValue("ExportLights", typeof(bool));
            this.exportSelected = (bool)info.GetValue("ExportSelected", typeof(bool));
            this.combineMaterials = (bool)info.GetValue("CombineMaterials", typeof(bool));
            this.combineObjects = (bool)info.GetValue("CombineObjects", typeof(bool));
            this.logicalName = (string)info.GetValue("LogicalName", typeof(string));
        }

        #endregion Constructors

        #region Properties

        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        public bool For3DView
        {
            get { return this.for3DView; }
            set { this.for3DView = value; }
        }

        public bool ExportInternals
        {
            get { return this.exportInternals; }
            set { this.exportInternals = value; }
        }

        public bool ExportLights
        {
            get { return this.exportLights; }
            set { this.exportLights = value; }
        }

        public bool ExportSelected
        {
            get { return this.exportSelected; }
            set { this.exportSelected = value; }
        }

        public bool HasSelection
        {
            get { return this.hasSelection; }
            set { this.hasSelection = value; }
        }

        public bool CombineMaterials
        {
            get { return this.combineMaterials; }
            set { this.combineMaterials = value; }
        }

        public bool CombineObjects
        {
            get { return this.combineObjects; }
            set { this.combineObjects = value; }
        }

        public string LogicalName
        {
            get { return this.logicalName; }
            set { this.logicalName = value; }
        }

        public FileTypeDescription Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public IWriter Writer
        {
            get { return this.writer; }
            set { this.writer = value; }
        }

        public override Type DialogType
        {
            get { return typeof(Export3DOptionsDialog); }
        }

        public override string DialogTitle
        {
            get { return ResourceHelper.GetString("strExportFile"); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null destination throws, copying to itself returns at once, and a destination of
        /// another type throws. Writer and file type are copied as references, so both objects then
        /// share them.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            if (destination == this)
            {
                return;
            }

            Export3DOptions dest = destination as Export3DOptions;

            if (dest == null)
            {
                throw new BaseInvalidOperationException("Copy values to object with wrong type.");
            }

            dest.fileName = this.fileName;
            dest.for3DView = this.for3DView;
            dest.exportInternals = this.exportInternals;
            dest.exportLights = this.exportLights;
            dest.exportSelected = this.exportSelected;
            dest.hasSelection = this.hasSelection;
            dest.description = this.description;
            dest.writer = this.writer;
            dest.combineMaterials = this.combineMaterials;
            dest.combineObjects = this.combineObjects;
            dest.logicalName = this.logicalName;
        }

        #endregion Methods

        #region ICyDialogDefaultsProvider Members

        /// <summary>
        /// With a category, each flag takes its stored value, and a missing option or null value
        /// gives false. For example, a configuration lacking CombineMaterials turns that flag off,
        /// although the no-category fallback turns it on. A stored value that is not a boxed bool
        /// makes the cast throw. Returns true only when a category exists.
        /// </summary>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category != null)
            {
                CyConfigOption option = category.Options["ExportLights"];
                this.exportLights = option != null && option.Value != null ? (bool)option.Value : false;

                option = category.Options["ExportInternals"];
                this.exportInternals = option != null && option.Value != null ? (bool)option.Value : false;

                option = category.Options["ExportSelected"];
                this.exportSelected = option != null && option.Value != null ? (bool)option.Value : false;

                option = category.Options["CombineMaterials"];
                this.combineMaterials = option != null && option.Value != null ? (bool)option.Value : false;

                option = category.Options["CombineObjects"];
                this.combineObjects = option != null && option.Value != null ? (bool)option.Value : false;

                return true;
            }

            // Without a category the fallbacks are: lights, internals and selection off, both
            // combine options on.
            this.exportLights = false;
            this.exportInternals = false;
            this.exportSelected = false;
            this.combineMaterials = true;
            this.combineObjects = true;

            return false;
        }

        /// <summary>
        /// The indexer's true argument creates missing options. The logical name is not
        /// stored as a default. Returns false without a category, otherwise the persist result.
        /// </summary>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category != null)
            {
                // A null option from the indexer is skipped; the other flags are still written.
                CyConfigOption option = category.Options["ExportLights", true];
                if (option != null)
                {
                    option.Value = this.exportLights;
                }

                option = category.Options["ExportInternals", true];
                if (option != null)
                {
                    option.Value = this.exportInternals;
                }

                option = category.Options["ExportSelected", true];
                if (option != null)
                {
                    option.Value = this.exportSelected;
                }

                option = category.Options["CombineMaterials", true];
                if (option != null)
                {
                    option.Value = this.combineMaterials;
                }

                option = category.Options["CombineObjects", true];
                if (option != null)
                {
                    option.Value = this.combineObjects;
                }

                // Persisting happens once, after all five options are set, and its result is
                // returned.
                return category.Configuration.PersistChanges();
            }

            return false;
        }
        #endregion ICyDialogDefaultsProvider Members

        #region ISerializable Members

        /// <summary>
        /// The base data is written first. The six key names must match those read by the
        /// deserialization constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ExportLights", this.exportLights);
            info.AddValue("ExportInternals", this.exportInternals);
            info.AddValue("ExportSelected", this.exportSelected);
            info.AddValue("CombineMaterials", this.combineMaterials);
            info.AddValue("CombineObjects", this.combineObjects);
            info.AddValue("LogicalName", this.logicalName);
        }

        #endregion ISerializable Members

        #region ICloneable Members

        public override object Clone()
        {
            return new Export3DOptions(this);
        }

        #endregion ICloneable Members
    }
}
