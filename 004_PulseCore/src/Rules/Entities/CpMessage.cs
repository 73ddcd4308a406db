/*
 * Holds a fixed catalogue of status messages that is built on first use. Each entry pairs a
 * CpMessageType with an upper-case display name, a short code, user-facing text and whether it can
 * be cleared. The first read of All fills a shared static list through one Add call per entry, and
 * later reads return that same list instance. FromType picks the first entry with a given type,
 * FromXml parses a type name from an element's text and looks it up, and ToXml writes only the
 * type name. A saved message therefore always reloads as the catalogue entry, not as its own field
 * values.
 */
namespace Pulse.Core.Rules.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class CpMessage
    {
        /// <summary>
        /// Null until the first GetAll call; after that, the single list that All, FromType and
        /// FromXml share. Nothing in this class resets it, so the entries are built once.
        /// </summary>
        static List<CpMessage> _all;

        /// <summary>
        /// Every access goes through GetAll, so the catalogue is built on first use. The returned
        /// list is the cached instance itself, so anything a caller adds, removes or edits in it is
        /// seen by every later lookup.
        /// </summary>
        public static List<CpMessage> All => GetAll();

        /// <summary>
        /// The lookup key used by FromType and the only value that ToXml saves.
        /// </summary>
        public CpMessageType Type { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Codes are not unique: "HST01" and "TRB01" each appear on two entries, so messages are
        /// told apart by Type, not by Code.
        /// </summary>
        public string Code { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// True only for entries whose Add call passes true. The rest keep the optional parameter's
        /// default of false, for example the hex-file-missing, resource button and system driver
        /// entries.
        /// </summary>
        public bool CanBeCleared { get; set; }
        
        /// <summary>
        /// Builds the catalogue in the order of the Add calls below, which is the order All
        /// enumerates. The entries are grouped by subsystem, not sorted by Code, so "LR00" follows
        /// "LR12" and "LR02" comes after the system driver group.
        /// </summary>
        static List<CpMessage> GetAll()
        {
            // Once built, the cached list is returned as it is and never rebuilt, even if a caller
            // has emptied it.
            if (_all != null)
            {
                return _all;
            }

            // The field must be assigned before any Add call, because Add appends straight to
            // _all. Assigning it here also makes the early return above fire on every later call.
            _all = new List<CpMessage>();

            // Line Cards
            
            Add
            (
                CpMessageType.LocalLineCardFailed,
                "LOCAL_LINE_CARD_FAILED",
                "TRF01",
                "Resource is unavailable. Line card failed",
                true
            );
            
            // Has the same text as the local line card failure; only Type and Code ("TRF01" versus
            // "TRF02") tell local from remote.
            Add
            (
                CpMessageType.RemoteLineCardFailed,
                "REMOTE_LINE_CARD_FAILED",
                "TRF02",
                "Resource is unavailable. Line card failed",
                true
            );
            
            // Both programming entries are clearable, like the failed entries above them.
            Add
            (
                CpMessageType.LocalLineCardProgramming,
                "LOCAL_LINE_CARD_PROGRAMMING",
                "TRP01",
                "Resource is unavailable. Line card programming",
                true
            );
            
            // Has the same text as the local programming entry; Type and Code ("TRP01" versus
            // "TRP02") distinguish them.
            Add
            (
                CpMessageType.RemoteLineCardProgramming,
                "REMOTE_LINE_CARD_PROGRAMMING",
                "TRP02",
                "Resource is unavailable. Line card programming",
                true
            );
            
            // Passes no fifth argument, so CanBeCleared stays false for both hex-file-missing
            // entries, unlike the failed and programming entries above.
            Add
            (
                CpMessageType.LocalLineCardHexFileMissing,
                "LOCAL_LINE_CARD_HEX_FILE_MISSING",
                "TRP03",
                "Resource is unavailable. Line card hex file missing"
            );
            
            // Local and remote differ only in Type and Code ("TRP03" versus "TRP04"); the text is
            // identical.
            Add
            (
                CpMessageType.RemoteLineCardHexFileMissing,
                "REMOTE_LINE_CARD_HEX_FILE_MISSING",
                "TRP04",
                "Resource is unavailable. Line card hex file missing"
            );
            
            // Backup Mode
            
            Add
            (
                CpMessageType.CarepointRunningInBackupMode,
                "CAREPOINT_RUNNING_IN_BACKUP_MODE",
                "BAK01",
                "CAREpoint is running in backup mode and calls are NOT being recorded!",
                true
            );
            
            // Host connection

            Add
            (
                CpMessageType.LocalHostNotConnected,
                "LOCAL_HOST_NOT_CONNECTED",
                "HST01",
                "Could not connect to local Host",
                true
            );
            
            // Reuses code "HST01" from the local host entry. FromType is keyed on Type, so both
            // entries stay reachable, but a search of All by Code in list order would meet the
            // local entry first.
            Add
            (
                CpMessageType.RemoteHostNotConnected,
                "REMOTE_HOST_NOT_CONNECTED",
                "HST01",
                "Could not connect to remote Host",
                true
            );
            
            // Log Recorder
            
            Add
            (
                CpMessageType.LogServerNotConnected,
                "LOG_SERVER_NOT_CONNECTED",
                "LR01",
                "Could not connect to log server",
                true
            );
            
            // Email & Fax
            
            Add
            (
                CpMessageType.EmailFaxNotConnected,
                "EMAIL_FAX_NOT_CONNECTED",
                "EM01",
                "Could not connect to Email/Fax. CAREpoint will not receive Emails or Faxes",
                true
            );
            
            // Logging - Backups & Media
            
            Add
            (
                CpMessageType.LoggingDiscBackupBusy,
                "LOGGING_DISC_BACKUP_BUSY",
                "LR03",
                "The last Disc Backup Failed; Log Recorder was busy. Calls are still being recorded!",
                true
             );
            
            // The disc and network backup entries from "LR03" through "LR12" differ only in the
            // reason after "Failed;". All are clearable, and their codes rise by one per entry in
            // call order.
            Add
            (
                CpMessageType.LoggingDiscBackupNoSpace,
                "LOGGING_DISC_BACKUP_NO_SPACE",
                "LR04",
                "The last Disc Backup Failed; The Disc was full.Calls are still being recorded!",
                true
            );
            
            // All of these backup entries end with the same sentence that calls are still being
            // recorded.
            Add
            (
                CpMessageType.LoggingDiscBackupNoNewData,
                "LOGGING_DISC_BACKUP_NO_NEW_DATA",
                "LR05",
                "The last Disc Backup Failed; The database contains no new data. Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingDiscBackupDbError,
                "LOGGING_DISC_BACKUP_DB_ERROR",
                "LR06",
                "The last Disc Backup Failed; The database could not be created. Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingDiscBackupDriveFailed,
                "LOGGING_DISC_BACKUP_DRIVE_FAILED",
                "LR07",
                "The last Disc Backup Failed; The Disc Drive has failed.Calls are still being recorded!",
                true
            );
            
            // Network backup entries start here at "LR08". Their Types use the
            // LoggingNetworkBackup prefix, while the codes continue the same "LR" sequence as the
            // disc entries.
            Add
            (
                CpMessageType.LoggingNetworkBackupInaccessible,
                "LOGGING_NETWORK_BACKUP_INACCESSIBLE",
                "LR08",
                "The last Network Backup Failed; Drive inaccessible.Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingNetworkBackupFull,
                "LOGGING_NETWORK_BACKUP_FULL",
                "LR09",
                "The last Network Backup Failed; The Network drive is full.Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingNetworkBackupAudioFileError,
                "LOGGING_NETWORK_BACKUP_AUDIO_FILE_ERROR",
                "LR10",
                "The last Network Backup Failed; Audio files could not be copied. Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingNetworkBackupGbkFileError,
                "LOGGING_NETWORK_BACKUP_GBK_FILE_ERROR",
                "LR11",
                "The last Network Backup Failed; Temp database was not created. Calls are still being recorded!",
                true
            );
            
            // The last disc-specific reason in the rising sequence; the generic disc failure comes
            // next with a lower code.
            Add
            (
                CpMessageType.LoggingDiscBackupDamagedDisc,
                "LOGGING_DISC_BACKUP_DAMAGED_DISC",
                "LR12",
                "The last Disc Backup Failed; The Disc may be damaged.Calls are still being recorded!",
                true
            );
            
            // Generic disc backup failure with code "LR00". Because it is added after the specific
            // reasons, All lists it after "LR12" despite its lower code.
            Add
            (
                CpMessageType.LoggingDiscBackupFailed,
                "LOGGING_DISC_BACKUP_FAILED",
                "LR00",
                "The last Disc Backup Failed. Calls are still being recorded!",
                true
            );
            
            // Added before the purge entry, so "LR14" precedes "LR13" in All.
            Add
            (
                CpMessageType.ChangingCdFailed,
                "CHANGING_CD_FAILED",
                "LR14",
                "Log Recorder Failed to finalize the Disc. Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingDataPurgeFailed,
                "LOGGING_DATA_PURGE_FAILED",
                "LR13",
                "Log Recorder Failed to Purge the database. Calls are still being recorded!",
                true
            );
            
            // Disc space low uses "LR15" and hard drive space low uses "LR16"; both are clearable.
            Add
            (
                CpMessageType.LoggingCdSpaceLow,
                "LOGGING_CD_SPACE_LOW",
                "LR15",
                "The Disc is nearly full and needs to be changed. Calls are still being recorded!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingHddSpaceLow,
                "LOGGING_HDD_SPACE_LOW",
                "LR16",
                "The Hard Drive is nearly full; Some data needs to be purged. Contact Contoso Systems immediately!",
                true
            );
            
            // The cache entries are added in the order "LR18", "LR19", "LR22", "LR21", "LR20", so
            // list order and code order differ here.
            Add
            (
                CpMessageType.LoggingCacheFileRecovered,
                "LOGGING_CACHE_FILE_RECOVERED",
                "LR18",
                "The Log Cache was corrupted. New Log Cache file is generated. Contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingCacheFileFailure,
                "LOGGING_CACHE_FILE_FAILURE",
                "LR19",
                "The Log Cache was corrupted. No Log Events can be generated. Contact Contoso Systems immediately!",
                true
            );
            
            // Paired with the directory failure entry below; "recovered" and "failure" get
            // separate Types and codes.
            Add
            (
                CpMessageType.LoggingCacheDirectoryRecovered,
                "LOGGING_CACHE_DIRECTORY_RECOVERED",
                "LR22",
                "The Log Cache directory was corrupted. New directory is generated. Contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingCacheDirectoryFailure,
                "LOGGING_CACHE_DIRECTORY_FAILURE",
                "LR21",
                "The Log Cache directory was corrupted. Contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.LoggingWaveFileFailure,
                "LOGGING_WAVE_FILE_FAILURE",
                "LR20",
                "The Audio Cache was corrupted. Failure to logaudio. Contact Contoso Systems immediately!",
                true
            );
            
            // Strip Chart Recorder
            
            Add
            (
                CpMessageType.ScrStatusPortError,
                "SCR_STATUS_PORT_ERROR",
                "SCR01",
                "Error opening or configuring COMM port for SCR. Check both CAREpoint and Windows Settings",
                true
            );
            
            // The strip chart recorder entries run from "SCR01" to "SCR04" in call order, and all
            // are clearable.
            Add
            (
                CpMessageType.ScrStatusCommError,
                "SCR_STATUS_COMM_ERROR",
                "SCR02",
                "No communications with Strip Chart Recorder. Check the cable connections",
                true
            );
            
            Add
            (
                CpMessageType.ScrStatusDoorOpen,
                "SCR_STATUS_DOOR_OPEN",
                "SCR03",
                "Strip Chart Recorder door is open.",
                true
            );
            
            Add
            (
                CpMessageType.ScrStatusOutOfPaper,
                "SCR_STATUS_OUT_OF_PAPER",
                "SCR04",
                "Strip Chart Recorder is out of paper",
                true
            );

            // Resource Buttons
            
            Add
            (
                CpMessageType.ResourceButtonInUseElsewhere,
                "RESOURCE_BUTTON_IN_USE_ELSEWHERE",
                "TRB01",
                "Resource is already in use"
            );
            
            // None of the resource button entries pass a fifth argument, so every one of them has
            // CanBeCleared false.
            Add
            (
                CpMessageType.ResourceButtonFailed,
                "RESOURCE_BUTTON_FAILED",
                "TRF03",
                "Resource cannot be used. Line card failed."
            );
            
            Add
            (
                CpMessageType.ResourceButtonProgramming,
                "RESOURCE_BUTTON_PROGRAMMING",
                "TRP05",
                "Resource cannot be used. Line card is programming."
            );
            
            Add
            (
                CpMessageType.ResourceButtonNotInitialized,
                "RESOURCE_BUTTON_NOT_INITIALIZED",
                "TRF04",
                "Resource cannot be used. Resource is not properly configured."
            );
            
            // Reuses "TRB01" from ResourceButtonInUseElsewhere with different text; only Type
            // separates the two entries.
            Add
            (
                CpMessageType.ResourceButtonUnavailable,
                "RESOURCE_BUTTON_UNAVAILABLE",
                "TRB01",
                "Resource cannot be used. Resource is already in use."
            );
            
            Add
            (
                CpMessageType.ResourceButtonDisabled,
                "RESOURCE_BUTTON_DISABLED",
                "TRF05",
                "Resource has been disabled."
            );
            
            // The two OPIC entries use "PIC01" and "PIC02" in call order.
            Add
            (
                CpMessageType.ResourceButtonOpicFailed,
                "RESOURCE_BUTTON_OPIC_FAILED",
                "PIC01",
                "Resource is unavailable. OPIC has failed."
            );
            
            Add
            (
                CpMessageType.ResourceButtonOpicNotInitialized,
                "RESOURCE_BUTTON_OPIC_NOT_INITIALIZED",
                "PIC02",
                "Resource is unavailable. OPIC is not properly configured"
            );
            
            // The two voice card entries use "VMR02" and "VMR03"; no entry here uses "VMR01".
            Add
            (
                CpMessageType.ResourceButtonVoiceCardFailed,
                "RESOURCE_BUTTON_VOICE_CARD_FAILED",
                "VMR02",
                "The Acknowledge function has been disabled. The Voice card has failed."
            );
            
            Add
            (
                CpMessageType.ResourceButtonVoiceCardProgramming,
                "RESOURCE_BUTTON_VOICE_CARD_PROGRAMMING",
                "VMR03",
                "The Acknowledge function has been disabled. The Voice card is Programming."
            );
            
            Add
            (
                CpMessageType.ResourceButtonSimulcastUnavailable,
                "RESOURCE_BUTTON_SIMULCAST_UNAVAILABLE",
                "SIMC01",
                "The Simulcast function has been disabled"
            );
            
            // CPU Maintenance
            
            Add
            (
                CpMessageType.PeriodicMaintenance,
                "PERIODIC_MAINTENANCE",
                "PM01",
                "Periodic maintenance due: Fan filter cleaning",
                true
            );
            
            // The reminder uses "PM00" and is added after "PM01", so the periodic maintenance
            // entries appear in reverse code order.
            Add
            (
                CpMessageType.PeriodicMaintenanceReminder,
                "PERIODIC_MAINTENANCE_REMINDER",
                "PM00",
                "Periodic maintenance due: scheduled on",
                true
            );

            // System Driver
            
            Add
            (
                CpMessageType.SystemDriverErrorReboot,
                "SYSTEM_DRIVER_ERROR_REBOOT",
                "D11",
                "The System is unstable; CAREpoint will reboot soon! Contact Contoso Systems immediately!"
            );
            
            // All system driver entries are non-clearable. They use "D11" to "D15" in call order,
            // followed by "D00" for the generic case.
            Add
            (
                CpMessageType.SystemDriverCallGd,
                "SYSTEM_DRIVER_CALL_GD",
                "D12",
                "The System is unstable! Contact Contoso Systems immediately!"
            );
            
            Add
            (
                CpMessageType.SystemDriverReload,
                "SYSTEM_DRIVER_RELOAD",
                "D13",
                "Calls are NOT being recorded! Contact Contoso Systems immediately!"
            );
            
            // Has the same text as SystemDriverReload; Type and Code ("D13" versus "D14")
            // distinguish them.
            Add
            (
                CpMessageType.SystemDriverNotRecording,
                "SYSTEM_DRIVER_NOT_RECORDING",
                "D14",
                "Calls are NOT being recorded! Contact Contoso Systems immediately!"
            );
            
            Add
            (
                CpMessageType.SystemDriverReloadedTooManyTimes,
                "SYSTEM_DRIVER_RELOADED_TOO_MANY_TIMES",
                "D15",
                "Calls are NOT being recorded! CAREpoint will reboot soon! Contact Contoso Systems immediately!"
            );
            
            // The generic driver failure is kept last in its group even though its code is the
            // lowest.
            Add
            (
                CpMessageType.SystemDriverGenericError,
                "SYSTEM_DRIVER_GENERIC_ERROR",
                "D00",
                "The System has failed an unspecified test"
            );
            
            // Log Recorder

            Add
            (
                CpMessageType.LoggingRecorderOffline,
                "LOGGING_RECORDER_OFFLINE",
                "LR02",
                "Log Recorder is currently offline. Calls are still being recorded!",
                true
            );
            
            // System Health
            
            Add
            (
                CpMessageType.SystemHealthCpuTemperatureHigh,
                "SYSTEM_HEALTH_CPU_TEMPERATURE_HIGH",
                "CUT01",
                "The CPU Temperature is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            // Each System Health pair repeats one text for its High and Low types. In every pair
            // the High entry ends its code in "01" and the Low entry in "02".
            Add
            (
                CpMessageType.SystemHealthCpuTemperatureLow,
                "SYSTEM_HEALTH_CPU_TEMPERATURE_LOW",
                "CUT02",
                "The CPU Temperature is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealthTemperatureHigh,
                "SYSTEM_HEALTH_TEMPERATURE_HIGH",
                "SYT01",
                "The System Temperature is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealthTemperatureLow,
                "SYSTEM_HEALTH_TEMPERATURE_LOW",
                "SYT02",
                "The System Temperature is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            // Low is added before High here, the reverse of the other System Health pairs, so
            // "CFS02" precedes "CFS01" in All.
            Add
            (
                CpMessageType.SystemHealthFanSpeedLow,
                "SYSTEM_HEALTH_FAN_SPEED_LOW",
                "CFS02",
                "The CPU Fan Speed is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealthFanSpeedHigh,
                "SYSTEM_HEALTH_FAN_SPEED_HIGH",
                "CFS01",
                "The CPU Fan Speed is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealthCoreVoltageHigh,
                "SYSTEM_HEALTH_CORE_VOLTAGE_HIGH",
                "CRV01",
                "The CORE Voltage is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealthCoreVoltageLow,
                "SYSTEM_HEALTH_CORE_VOLTAGE_LOW",
                "CRV02",
                "The CORE Voltage is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            // The voltage pairs follow the same High "01" / Low "02" layout for the core, 2.5V,
            // 3.3V, 5.0V and 12.0V entries, with the voltage in both the Type name and the code
            // prefix.
            Add
            (
                CpMessageType.SystemHealth25VoltHigh,
                "SYSTEM_HEALTH_25_VOLT_HIGH",
                "25V01",
                "The 2.5V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth25VoltLow,
                "SYSTEM_HEALTH_25_VOLT_LOW",
                "25V02",
                "The 2.5V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth33VoltHigh,
                "SYSTEM_HEALTH_33_VOLT_HIGH",
                "33V01",
                "The 3.3V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth33VoltLow,
                "SYSTEM_HEALTH_33_VOLT_LOW",
                "33V02",
                "The 3.3V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth50VoltHigh,
                "SYSTEM_HEALTH_50_VOLT_HIGH",
                "50V01",
                "The 5.0V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth50VoltLow,
                "SYSTEM_HEALTH_50_VOLT_LOW",
                "50V02",
                "The 5.0V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            // The SystemHealth120Volt types use the "12V" code prefix and 12.0V in their text.
            Add
            (
                CpMessageType.SystemHealth120VoltHigh,
                "SYSTEM_HEALTH_120_VOLT_HIGH",
                "12V01",
                "The 12.0V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            Add
            (
                CpMessageType.SystemHealth120VoltLow,
                "SYSTEM_HEALTH_120_VOLT_LOW",
                "12V02",
                "The 12.0V is currently out-of-range. Please contact Contoso Systems immediately!",
                true
            );
            
            // The RAID entry uses "HDD01" and sits in the System Health group, clearable like its
            // neighbours.
            Add
            (
                CpMessageType.SystemHddRaidError,
                "SYSTEM_HDD_RAID_ERROR",
                "HDD01",
                "Hard Drive RAID error detected. Contact Contoso Systems during normal business hours",
                true
            );
            
            // Web Update
            
            Add
            (
                CpMessageType.WebUpdateSuccessful,
                "WEB_UPDATE_SUCCESSFUL",
                "WEB01",
                "CAREpoint has successfully downloaded new files. Please Reboot the system to complete the install process",
                true
            );
            
            // The web update entries run from "WEB01" to "WEB03", and all three are clearable,
            // including the success notice.
            Add
            (
                CpMessageType.WebUpdateNoConnection,
                "WEB_UPDATE_NO_CONNECTION",
                "WEB02",
                "CAREpoint could not download new files. UpdateAgent could not connect to the Server",
                true
            );
            
            Add
            (
                CpMessageType.WebUpdateNoWarranty,
                "WEB_UPDATE_NO_WARRANTY",
                "WEB03",
                "CAREpoint is currently OUT OF WARRANTY. Contact Contoso Systems during normal business hours",
                true
            );
            
            // Server
            
            Add
            (
                CpMessageType.RosettaDsOffline,
                "ROSETTA_DS_OFFLINE",
                "GDS01",
                "Could not connect to Contoso Server. Rosetta-D 12-Leads can NOT be received!",
                true
            );
            
            // Both server entries share the "GDS" prefix and differ only in the service their text
            // names.
            Add
            (
                CpMessageType.EnetMessengerOffline,
                "ENET_MESSENGER_OFFLINE",
                "GDS02",
                "Could not connect to Contoso Server. e-Net Messenger is offline!",
                true
            );
            
            // SIP
            
            Add
            (
                CpMessageType.SipClientOffline,
                "SIP_CLIENT_OFFLINE",
                "SIP01",
                "Could not connect to SIP Client. CAREpoint-RC is unavailable!",
                true
            );
            
            // The two SIP entries use "SIP01" and "SIP02", and both are clearable.
            Add
            (
                CpMessageType.SipClientCannotConnectToSIpServer,
                "SIP_CLIENT_CANNOT_CONNECT_TO_SIP_SERVER",
                "SIP02",
                "Could not connect to SIP Server. CAREpoint-RC is unavailable!",
                true
            );
            
            // Instant Recall
            
            Add
            (
                CpMessageType.InstantRecallCannotConnect,
                "INSTANT_RECALL_CANNOT_CONNECT",
                "IRS01",
                "Could not connect to Instant Recall. Instant Call Review is unavailable!",
                true
            );

            // Returns the cached list, now filled; the instant recall entry above is the last one
            // added.
            return _all;
        }

        /// <summary>
        /// Appends one entry to _all, so it needs GetAll to have created the list first.
        /// canBeCleared defaults to false, which is why many entries leave it out.
        /// </summary>
        static void Add(CpMessageType type, string displayName, string code, string text, bool canBeCleared = false)
        {
            var message = new CpMessage
            {
                Type = type,
                DisplayName = displayName,
                Code = code,
                Text = text,
                CanBeCleared = canBeCleared
            };

            _all.Add(message);
        }

        /// <summary>
        /// Leaves every property at its default: Type is the enum's zero value, the strings are
        /// null and CanBeCleared is false.
        /// </summary>
        public CpMessage()
        {
            
        }

        /// <summary>
        /// Copy constructor. It copies every field.
        /// </summary>
        public CpMessage(CpMessage cpMessage) : this()
        {
            Type = cpMessage.Type;
            DisplayName = cpMessage.DisplayName;
            Code = cpMessage.Code;
            Text = cpMessage.Text;
            CanBeCleared = cpMessage.CanBeCleared;
        }
        
        /// <summary>
        /// Returns the shared catalogue instance itself, not a copy, so changing its properties
        /// changes what every later lookup sees; the copy constructor gives an editable instance
        /// instead. Returns null when no entry has the type.
        /// </summary>
        public static CpMessage FromType(CpMessageType type)
        {
            // FirstOrDefault scans All in insertion order, so the earliest entry with the type
            // wins, and each call walks the list.
            return All.FirstOrDefault(cpm => cpm.Type == type);
        }

        /// <summary>
        /// Expects the element text to be a type name as ToXml writes it. Matching ignores case, so
        /// "locallinecardfailed" also resolves. Enum.TryParse also accepts a numeric string, which
        /// passes to FromType and gives null when no entry has that value.
        /// </summary>
        public static CpMessage FromXml(XElement cpMessageElement)
        {
            var typeString = cpMessageElement.Value;
            if (Enum.TryParse(typeString, true, out CpMessageType type))
            {
                return FromType(type);
            }

            // Text that does not parse gives null rather than an exception, so callers must handle
            // a missing message.
            return null;
        }

        /// <summary>
        /// Saves only Type, for example &lt;cp_message&gt;LocalLineCardFailed&lt;/cp_message&gt;.
        /// DisplayName, Code, Text and CanBeCleared come back from the catalogue on load, so edits
        /// to them on an instance are not persisted.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement("cp_message", Type.ToString());
        }
    }
}
