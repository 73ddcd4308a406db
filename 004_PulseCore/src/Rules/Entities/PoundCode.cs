/*
 * Describes a pound code by its type, display text and description, and keeps a catalogue of every
 * known code that is built on first use. FromType and FromXml look codes up in that catalogue by
 * type. XML therefore stores only the type name, and the display text and description always come
 * from the catalogue. ToXml writes the type name as the text of a pound_code element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Pulse.Core.Rules.Entities
{
    public class PoundCode
    {
        public PoundCodeType Type { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Shared catalogue; it stays null until All is first read.
        /// </summary>
        static List<PoundCode> _all;
        public static List<PoundCode> All => GetAll();

        /// <summary>
        /// Builds the catalogue on the first call and returns the same cached list after that. The
        /// list is assigned before it is filled because Add appends to _all.
        /// </summary>
        static List<PoundCode> GetAll()
        {
            if (_all != null)
            {
                return _all;
            }

            _all = new List<PoundCode>();

            Add(PoundCodeType.Config, "#CONFIG", "Opens configuration");
            Add(PoundCodeType.Reboot, "#REBOOT", "Reboots CAREpoint");
            Add(PoundCodeType.AutoTest, "#AUTOTEST", "Launches auto-test");
            Add(PoundCodeType.Update, "#UPDATE", "Launches CAREpoint update from CD");
            Add(PoundCodeType.ClearPm, "#PM", "Clears maintenance messages");
            Add(PoundCodeType.Bye, "#BYE", "Closes CAREpoint application");
            Add(PoundCodeType.Key, "#KEY", "Launches update registration window");
            Add(PoundCodeType.Record, "#RECORD", "Records custom voice message to a wave file");
            Add(PoundCodeType.VoiceRecord, "#VOICERECORD", "Records custom voice message to a Voice Card");
            Add(PoundCodeType.LockCd, "#LOCKCD", "Locks CD/DVD tray");
            Add(PoundCodeType.UnlockCd, "#UNLOCKCD", "Unlocks CD/DVD tray");
            Add(PoundCodeType.Shutdown, "#SHUTDOWN", "Shuts down CAREpoint");
            Add(PoundCodeType.Logoff, "#LOGOFF", "Logs off current Windows user");
            Add(PoundCodeType.CalTouch, "#CALTOUCH", "Runs touch screen calibration program");
            Add(PoundCodeType.SetLevels, "#SETLEVELS", "Runs resource line-level calibration utility");
            Add(PoundCodeType.Explore, "#EXPLORE", "Launches Windows Explorer");
            Add(PoundCodeType.Rconfig, "#RCONFIG", "Runs Host configuration");
            Add(PoundCodeType.AutoDial, "#AUTODIAL", "Edits Autodial list");
            Add(PoundCodeType.RegEdit, "#REGEDIT", "Launches Windows Registry Editor");
            Add(PoundCodeType.CplSystem, "#CPLSYSTEM", "Launches Windows Control Panel");
            Add(PoundCodeType.SetTime, "#SETTIME", "Launches Windows Date/Time Settings");
            Add(PoundCodeType.ScrSelfTest, "#SCRTEST", "Performs strip chart recorder test");
            Add(PoundCodeType.About, "#ABOUT", "Displays CAREpoint About window");
            Add(PoundCodeType.Iexplore, "#IEXPLORE", "Launches Internet Explorer");
            Add(PoundCodeType.CpUpdate, "#CPUPDATE", "Launches CAREpoint Update from hard drive");
            Add(PoundCodeType.Command, "#COMMAND", "Launches Windows Command Prompt");
            Add(PoundCodeType.SelfTest, "#SELFTEST", "Launches self-test");
            Add(PoundCodeType.InstantRecallConfig, "#IRCONFIG", "Launches Instant Recall configuration");

            return _all;
        }

        /// <summary>
        /// Used only while the catalogue is being built, and it requires _all to be non-null.
        /// </summary>
        static void Add(PoundCodeType type, string displayName, string description)
        {
            var poundCode = new PoundCode
            {
                Type = type,
                DisplayName = displayName,
                Description = description
            };
            _all.Add(poundCode);
        }

        public PoundCode()
        {
            
        }

        public PoundCode(PoundCode poundCode) : this()
        {
            Type = poundCode.Type;
            DisplayName = poundCode.DisplayName;
            Description = poundCode.Description;
        }

        /// <summary>
        /// Returns null when no catalogue entry has the given type.
        /// </summary>
        public static PoundCode FromType(PoundCodeType type)
        {
            return All.FirstOrDefault(pc => pc.Type == type);
        }

        /// <summary>
        /// Parses the element text as a PoundCodeType ignoring case, so "reboot" and "Reboot" both
        /// give the Reboot entry. Text that does not parse gives null.
        /// </summary>
        public static PoundCode FromXml(XElement poundCodeElement)
        {
            PoundCodeType type;
            if (System.Enum.TryParse(poundCodeElement.Value, true, out type))
            {
                // The returned object is the catalogue entry itself, so changing its properties
                // changes that entry in All for every caller.
                return All.FirstOrDefault(code => code.Type == type);
            }
            return null;
        }

        /// <summary>
        /// Only Type is written; DisplayName and Description come back from the catalogue when the
        /// element is loaded.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement("pound_code", Type.ToString());
        }
    }
}
