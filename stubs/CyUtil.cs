// Stand-in for the host application's utility assembly (Brivelin.CyUtil, Brivelin.CyUtil.IO,
// Brivelin.CyUtil.Configuration), which can't be had here: only the members that the plug-in and the example call.
// The configuration is kept in memory for the run.
namespace Brivelin.CyUtil
{
    using System;

    public class BaseArgumentNullException : ArgumentNullException
    {
        public BaseArgumentNullException(string paramName)
            : base(paramName)
        {
        }
    }

    public class BaseInvalidOperationException : InvalidOperationException
    {
        public BaseInvalidOperationException(string message)
            : base(message)
        {
        }
    }

    public static class Logging
    {
        public static void Log(object sender, Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}

namespace Brivelin.CyUtil.IO
{
    using System.Collections.Generic;

    /// <summary>
    /// A file type that a writer writes: the text shown for it and the file extension, without its dot.
    /// </summary>
    public class FileTypeDescription
    {
        public FileTypeDescription(string description, string extension)
        {
            this.Description = description;
            this.Extension = extension;
        }

        public string Description { get; private set; }

        public string Extension { get; private set; }
    }

    public interface IWriter
    {
        FileTypeDescription[] SupportedFileTypes { get; }
    }

    /// <summary>
    /// One registered set of writers.
    /// </summary>
    public class IORegister
    {
        public List<IWriter> Writers { get; } = new List<IWriter>();
    }

    /// <summary>
    /// The host's registry of reader/writer sets.
    /// </summary>
    public static class IOManager
    {
        public static List<IORegister> IORegistry { get; } = new List<IORegister>();
    }
}

namespace Brivelin.CyUtil.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The host's configuration: categories of named options. The host sets Current at its start.
    /// </summary>
    public class CyConfiguration
    {
        private readonly Dictionary<string, CyConfigCategory> categories = new Dictionary<string, CyConfigCategory>();

        public static CyConfiguration Current { get; set; } = new CyConfiguration();

        /// <summary>
        /// The named category; null when it does not exist and create is false.
        /// </summary>
        public CyConfigCategory GetCategory(string name, bool create)
        {
            CyConfigCategory category;
            if (!this.categories.TryGetValue(name, out category) && create)
            {
                category = new CyConfigCategory(this);
                this.categories.Add(name, category);
            }

            return category;
        }

        /// <summary>
        /// Options are kept in memory as soon as they are set, so nothing is left to persist.
        /// </summary>
        public bool PersistChanges()
        {
            return true;
        }
    }

    public class CyConfigCategory
    {
        public CyConfigCategory(CyConfiguration configuration)
        {
            this.Configuration = configuration;
            this.Options = new CyConfigOptions();
        }

        public CyConfiguration Configuration { get; private set; }

        public CyConfigOptions Options { get; private set; }
    }

    public class CyConfigOptions
    {
        private readonly Dictionary<string, CyConfigOption> options = new Dictionary<string, CyConfigOption>();

        /// <summary>
        /// The named option, or null when it does not exist.
        /// </summary>
        public CyConfigOption this[string name]
        {
            get { return this[name, false]; }
        }

        /// <summary>
        /// The named option; created when it does not exist and create is true.
        /// </summary>
        public CyConfigOption this[string name, bool create]
        {
            get
            {
                CyConfigOption option;
                if (!this.options.TryGetValue(name, out option) && create)
                {
                    option = new CyConfigOption();
                    this.options.Add(name, option);
                }

                return option;
            }
        }
    }

    public class CyConfigOption
    {
        public object Value { get; set; }
    }
}
