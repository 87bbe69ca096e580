// STAND-IN: not the BugTrap crash-reporting library, which no package registry serves. It holds
// only the settings that Program.InitializeBugTrap makes and sends no reports; put the real
// library in its place for a release build.
using System;

namespace IntelleSoft.BugTrap
{
    [Flags]
    public enum FlagsType
    {
        None = 0,
        DetailedMode = 1,
        AttachReport = 2,
        ListProcesses = 4,
        ScreenCapture = 8,
        InterceptSUEF = 16,
        DescribeError = 32
    }

    public enum ReportFormatType
    {
        Xml,
        Text
    }

    public enum MinidumpType
    {
        NoDump
    }

    /// <summary>
    /// Each property here is a plain auto-property that only keeps the value assigned to it,
    /// whereas in the BugTrap library setting these properties passes the values to its native
    /// crash handler.
    /// </summary>
    public static class ExceptionHandler
    {
        public static string AppName { get; set; }
        public static string AppVersion { get; set; }
        public static string DialogHeaderDetails { get; set; }
        public static string EmailSubject { get; set; }
        public static string MailToButtonText { get; set; }
        public static string SaveButtonText { get; set; }
        public static string FTPButtonText { get; set; }
        public static string CloseButtonText { get; set; }
        public static string SimpleDialogHeaderText { get; set; }
        public static string SimpleDialogText { get; set; }
        public static string SimpleDialogWebSiteText { get; set; }
        public static string PleaseWaitText { get; set; }
        public static string ReportSentSuccessfullyText { get; set; }
        public static string ReportSentErrorText { get; set; }
        public static string SettingsGroupBoxText { get; set; }
        public static string ScreenshotCheckboxText { get; set; }
        public static string DatabaseDumpCheckboxText { get; set; }
        public static FlagsType Flags { get; set; }
        public static ReportFormatType ReportFormat { get; set; }
        public static MinidumpType DumpType { get; set; }
        public static string SupportEMail { get; set; }
        public static string SupportURL { get; set; }
        public static string SupportHost { get; set; }
        public static string SupportUser { get; set; }
        public static string SupportPassword { get; set; }
        public static int SupportPort { get; set; }
        public static string SupportPath { get; set; }
        public static string SmtpServer { get; set; }
        public static string SmtpServerLogin { get; set; }
        public static string SmtpServerPassword { get; set; }
        public static string EmailSender { get; set; }
    }
}
