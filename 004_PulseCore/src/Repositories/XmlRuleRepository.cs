namespace Pulse.Core.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using Pulse.Core.Extensions;
    using Pulse.Core.Log;
    using Pulse.Core.Rules;
    using Pulse.Core.Utilities;

    /// <summary>
    /// Reads and writes the user rules in Rules.xml under the app data directory.
    /// </summary>
    public class XmlRuleRepository
    {
        private readonly Logger _logger;

        /// <summary>
        /// The latest file format version.
        /// This version format allows future versions of the application that may
        /// need updates to the rules file definitions, for new features.
        /// The version number is contained in the file and hence stays with the file
        /// instead of file versions for code that may or may not change.
        /// </summary>
        private const int LATEST_VERSION = 0;

        /// <summary>
        /// File format version, taken from file.
        /// </summary>
        public int Version { get; set; }

        private readonly string _filePath;

        public XmlRuleRepository(Logger logger)
        {
            _logger = logger;
            _filePath = Path.Combine(Paths.GetAppDataDirectory(), "Rules.xml");
        }

        public List<Rule> Rules { get; set; } = new List<Rule>();

        /// <summary>
        /// Load the rules from the XML file.
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            XDocument document = this.LoadXmlDocument();
            if (document == null || document.Root == null)
            {
                return false;
            }

            // The file's version is read, but it is overwritten with LATEST_VERSION a few lines
            // below without being used.
            this.Version = document.Root.GetIntAttribute("version");
            // A missing rules element gives an empty list rather than a failure.
            this.Rules = this.LoadRules(document.Root.Element("rules"));

            // Whatever the file said, the next Save writes the current format version.
            Version = LATEST_VERSION;
            return true;
        }

        private List<Rule> LoadRules(XElement rulesElement)
        {
            var rules = new List<Rule>();

            if (rulesElement == null)
            {
                return rules;
            }

            foreach (XElement ruleElement in rulesElement.Elements("rule"))
            {
                var rule = new Rule(_logger);
                rule.FromXml(ruleElement);
                rules.Add(rule);
            }

            return rules;
        }

        /// <summary>
        /// Save the rules to the XML file.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            XDocument document = this.CreateXmlDocument();
            // This never triggers, because CreateXmlDocument always supplies a root element.
            if (document.Root == null)
            {
                return false;
            }

            document.Root.Add(new XAttribute("version", this.Version.ToString()));

            // With no rules, the element is omitted entirely. LoadRules treats that the same as an
            // empty list.
            if (this.Rules.Count > 0)
            {
                document.Root.Add(this.CreateRulesElement());
            }

            return this.SaveXmlDocument(document);
        }

        private XElement CreateRulesElement()
        {
            var element = new XElement("rules");
            foreach (Rule rule in this.Rules)
            {
                element.Add(rule.ToXml());
            }

            return element;
        }

        /// <summary>
        /// Load rules from the xml file.
        /// Note: this may return null.
        /// </summary>
        /// <returns></returns>
        private XDocument LoadXmlDocument()
        {
            try
            {
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null,
                };
                using (XmlReader reader = XmlReader.Create(_filePath, settings))
                {
                    XDocument document = XDocument.Load(reader);
                    _logger.LogToFile("Rules loaded.", LogLevel.Info);
                    return document;
                }
            }
            catch (Exception e) when (e is DirectoryNotFoundException || e is FileNotFoundException)
            {
                // On first run the file is missing, so an empty repository is created and written,
                // and Load then succeeds with no rules.
                XDocument document = this.CreateXmlDocument();
                if (this.SaveXmlDocument(document))
                {
                    return document;
                }
            }
            catch (Exception e)
            {
                _logger.LogException(e, "Error loading rules.", LogTarget.FileAndDisplay);
            }

            return null;
        }

        private XDocument CreateXmlDocument()
        {
            return new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("rule_repository"));
        }

        /// <summary>
        /// Save rules to the XML file
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private bool SaveXmlDocument(XDocument document)
        {
            try
            {
                if (document != null)
                {
                    string directory = Path.GetDirectoryName(_filePath);
                    // The directory is created first because XDocument.Save does not create
                    // missing folders.
                    if (directory != null && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    document.Save(_filePath);
                    _logger.Log("Rules saved.", LogLevel.Info);
                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.LogException(e, "Error saving rules.", LogTarget.FileAndDisplay);
            }

            return false;
        }
    }
}
