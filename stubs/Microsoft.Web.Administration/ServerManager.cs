// Stand-in for Microsoft.Web.Administration, IIS's management assembly, which no package registry
// serves. Only the members the installer calls: the sites with their applications and virtual
// directories, configuration sections as collections of "add" elements, and CommitChanges. All of it
// works on IIS's applicationHost.config as plain XML (present only where IIS is installed).
namespace Microsoft.Web.Administration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Opens applicationHost.config of the local IIS and saves changes made to it.
    /// </summary>
    public class ServerManager : IDisposable
    {
        private XmlDocument document;
        private SiteCollection sites;

        /// <summary>
        /// Gets the full path of applicationHost.config, under the system folder.
        /// </summary>
        public static string ApplicationHostConfigurationPath
        {
            get { return Path.Combine(Environment.SystemDirectory, "inetsrv", "config", "applicationHost.config"); }
        }

        /// <summary>
        /// Gets the sites configured in system.applicationHost/sites.
        /// </summary>
        public SiteCollection Sites
        {
            get
            {
                if (this.sites == null)
                {
                    this.sites = new SiteCollection();
                    foreach (XmlElement site in this.Document.SelectNodes("/configuration/system.applicationHost/sites/site"))
                    {
                        this.sites.Add(new Site(site));
                    }
                }

                return this.sites;
            }
        }

        private XmlDocument Document
        {
            get
            {
                if (this.document == null)
                {
                    this.document = new XmlDocument();
                    this.document.Load(ApplicationHostConfigurationPath);
                }

                return this.document;
            }
        }

        /// <summary>
        /// Gets the configuration held in applicationHost.config.
        /// </summary>
        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration(this.Document);
        }

        /// <summary>
        /// Writes every change made through this manager back to applicationHost.config.
        /// </summary>
        public void CommitChanges()
        {
            this.Document.Save(ApplicationHostConfigurationPath);
        }

        /// <summary>
        /// Releases the loaded configuration.
        /// </summary>
        public void Dispose()
        {
            this.document = null;
            this.sites = null;
        }
    }

    /// <summary>
    /// The sites of the server.
    /// </summary>
    public class SiteCollection : List<Site>
    {
    }

    /// <summary>
    /// One IIS site.
    /// </summary>
    public class Site
    {
        internal Site(XmlElement element)
        {
            this.Name = element.GetAttribute("name");
            this.Applications = new ApplicationCollection();
            foreach (XmlElement application in element.SelectNodes("application"))
            {
                this.Applications.Add(new Application(application));
            }
        }

        /// <summary>
        /// Gets the site's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the site's applications, the root application first.
        /// </summary>
        public ApplicationCollection Applications { get; private set; }
    }

    /// <summary>
    /// The applications of a site.
    /// </summary>
    public class ApplicationCollection : List<Application>
    {
    }

    /// <summary>
    /// One application of a site.
    /// </summary>
    public class Application
    {
        internal Application(XmlElement element)
        {
            this.VirtualDirectories = new VirtualDirectoryCollection();
            foreach (XmlElement directory in element.SelectNodes("virtualDirectory"))
            {
                this.VirtualDirectories.Add(new VirtualDirectory { PhysicalPath = directory.GetAttribute("physicalPath") });
            }
        }

        /// <summary>
        /// Gets the application's virtual directories.
        /// </summary>
        public VirtualDirectoryCollection VirtualDirectories { get; private set; }
    }

    /// <summary>
    /// The virtual directories of an application.
    /// </summary>
    public class VirtualDirectoryCollection : List<VirtualDirectory>
    {
    }

    /// <summary>
    /// One virtual directory: a URL path mapped to a folder.
    /// </summary>
    public class VirtualDirectory
    {
        /// <summary>
        /// Gets or sets the folder, as written in the configuration.
        /// </summary>
        public string PhysicalPath { get; set; }
    }

    /// <summary>
    /// A configuration file's sections.
    /// </summary>
    public class Configuration
    {
        private readonly XmlDocument document;

        internal Configuration(XmlDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Gets a section by its path, such as "system.webServer/modules".
        /// </summary>
        public ConfigurationSection GetSection(string sectionPath)
        {
            return new ConfigurationSection(this.document.SelectSingleNode("/configuration/" + sectionPath) as XmlElement);
        }
    }

    /// <summary>
    /// One configuration section.
    /// </summary>
    public class ConfigurationSection
    {
        private readonly XmlElement element;

        internal ConfigurationSection(XmlElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// Gets the section's "add" entries; empty when the file does not hold the section.
        /// </summary>
        public ConfigurationElementCollection GetCollection()
        {
            var collection = new ConfigurationElementCollection();
            if (this.element != null)
            {
                collection.AddRange(this.element.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "add").Select(x => new ConfigurationElement(x)));
            }

            return collection;
        }
    }

    /// <summary>
    /// The entries of a collection section. Remove takes an entry out of the file's XML too.
    /// </summary>
    public class ConfigurationElementCollection : List<ConfigurationElement>
    {
        /// <summary>
        /// Removes the entry from the collection and from its section.
        /// </summary>
        public new void Remove(ConfigurationElement element)
        {
            base.Remove(element);
            element.Element.ParentNode.RemoveChild(element.Element);
        }
    }

    /// <summary>
    /// One configuration entry.
    /// </summary>
    public class ConfigurationElement
    {
        internal ConfigurationElement(XmlElement element)
        {
            this.Element = element;
            this.Attributes = new ConfigurationAttributeCollection(element);
        }

        /// <summary>
        /// Gets the entry's attributes.
        /// </summary>
        public ConfigurationAttributeCollection Attributes { get; private set; }

        internal XmlElement Element { get; private set; }
    }

    /// <summary>
    /// The attributes of a configuration entry.
    /// </summary>
    public class ConfigurationAttributeCollection
    {
        private readonly XmlElement element;

        internal ConfigurationAttributeCollection(XmlElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// Gets an attribute by name; its Value is null when the entry does not have it.
        /// </summary>
        public ConfigurationAttribute this[string name]
        {
            get { return new ConfigurationAttribute { Value = this.element.HasAttribute(name) ? this.element.GetAttribute(name) : null }; }
        }
    }

    /// <summary>
    /// One attribute of a configuration entry.
    /// </summary>
    public class ConfigurationAttribute
    {
        /// <summary>
        /// Gets or sets the attribute's value.
        /// </summary>
        public object Value { get; set; }
    }
}
