using MELDADEX.APP.Core.Shared.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MELDADEX.APP.Admin.Core
{
    /// <summary>
    /// The application's settings, kept in one XML file next to the program.
    /// </summary>
    [XmlRoot("rrappConfiguration")]
    public class rrappConfiguration
    {
        /// <summary>
        /// Database the application works on.
        /// </summary>
        public rrConfigDatabase Database { get; set; } = new rrConfigDatabase();

        /// <summary>
        /// Connection options of the reports.
        /// </summary>
        public rrConfigConnectionString ConnectionString { get; set; } = new rrConfigConnectionString();

        /// <summary>
        /// The register this computer is.
        /// </summary>
        public rrConfigRegister Register { get; set; } = new rrConfigRegister();

        /// <summary>
        /// Folders of the application.
        /// </summary>
        public rrConfigPath Path { get; set; } = new rrConfigPath();

        /// <summary>
        /// The modules the application is made of.
        /// </summary>
        public rrappApplication Application { get; set; } = new rrappApplication();
    }

    /// <summary>
    /// Settings of the database.
    /// </summary>
    public class rrConfigDatabase
    {
        /// <summary>
        /// Connection string of the database.
        /// </summary>
        [XmlAttribute]
        public string ConnectionString { get; set; }

        /// <summary>
        /// Where the data is served from.
        /// </summary>
        [XmlAttribute]
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Address of the site controller's service.
        /// </summary>
        [XmlAttribute]
        public string SiteController { get; set; }
    }

    /// <summary>
    /// Connection options of the reports.
    /// </summary>
    public class rrConfigConnectionString
    {
        /// <summary>
        /// Network packet size.
        /// </summary>
        [XmlAttribute]
        public int PacketSize { get; set; } = 4096;
    }

    /// <summary>
    /// The register this computer is.
    /// </summary>
    public class rrConfigRegister
    {
        /// <summary>
        /// Number of the register.
        /// </summary>
        [XmlAttribute]
        public int Number { get; set; }

        /// <summary>
        /// Number of the cashier who signs in at this register.
        /// </summary>
        [XmlAttribute]
        public int Cashier { get; set; }

        /// <summary>
        /// Picture of the store shown behind the windows.
        /// </summary>
        [XmlAttribute]
        public string StorePicture { get; set; }
    }

    /// <summary>
    /// Folders of the application.
    /// </summary>
    public class rrConfigPath
    {
        /// <summary>
        /// Folder of the quick reports; empty for the one next to the program.
        /// </summary>
        [XmlAttribute]
        public string ActiveReports { get; set; }
    }

    /// <summary>
    /// The modules the application is made of: the core module and the others by number.
    /// </summary>
    public class rrappApplication
    {
        /// <summary>
        /// Type name of the core module's builder.
        /// </summary>
        [XmlAttribute]
        public string Type { get; set; }

        /// <summary>
        /// Title of the main window; empty for the program's name and the core module's title.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Whether the modules' enabled state is chosen in the database.
        /// </summary>
        [XmlAttribute]
        public bool Editable { get; set; }

        /// <summary>
        /// The modules besides the core one.
        /// </summary>
        [XmlElement("Module")]
        public List<rrappModule> Modules { get; set; } = new List<rrappModule>();

        /// <summary>
        /// Enables exactly the modules with the given numbers; null keeps the settings' choice.
        /// </summary>
        public void Enable(int[] numbers)
        {
            if (numbers == null)
                return;

            foreach (rrappModule module in Modules)
                module.Enabled = numbers.Contains(module.Number);
        }

        /// <summary>
        /// Enumerates the modules besides the core one.
        /// </summary>
        public List<rrappModule>.Enumerator GetEnumerator()
        {
            return Modules.GetEnumerator();
        }
    }

    /// <summary>
    /// A module of the application.
    /// </summary>
    public class rrappModule
    {
        /// <summary>
        /// Number of the module.
        /// </summary>
        [XmlAttribute]
        public int Number { get; set; }

        /// <summary>
        /// Title of the module.
        /// </summary>
        [XmlAttribute]
        public string Title { get; set; }

        /// <summary>
        /// Type name of the module's builder.
        /// </summary>
        [XmlAttribute]
        public string Type { get; set; }

        /// <summary>
        /// Whether the module is loaded.
        /// </summary>
        [XmlAttribute]
        public bool Enabled { get; set; }
    }
}
