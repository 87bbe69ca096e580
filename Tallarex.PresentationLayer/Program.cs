/*
 * The program's entry point. It installs the BugTrap exception handler, registers the business
 * services in the IoC container, and then chooses a mode from the arguments. A single argument
 * ending in .csv opens the GUI with that results file. Any other single argument is treated as a
 * folder of images and is processed in the console, with its log written to log.txt in that
 * folder. With no arguments or several, the GUI opens empty. In GUI mode the console window is
 * hidden and the About dialog is registered with the main window as its owner.
 */
using IntelleSoft.BugTrap;
using NLog;
using Tallarex.BusinessLayer;
using Tallarex.BusinessLayer.Interfaces;
using Tallarex.BusinessLayer.Processing;
using Tallarex.BusinessLayer.Utils;
using Tallarex.ComputerVisionAdapter;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Utils;
using Tallarex.PresentationLayer.Assets.Utils;
using Tallarex.PresentationLayer.Interfaces;
using Tallarex.PresentationLayer.Views;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;


namespace Tallarex.PresentationLayer
{
    class Program
    {
  
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        const int SW_HIDE = 0;
        const int SW_SHOW = 5;



        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// EndsWith here is case-sensitive, so only these two spellings match. For example,
        /// "scan.Csv" matches neither and is treated as a folder.
        /// </summary>
        private static string[] RESULT_EXTENSIONS = { ".csv", ".CSV"};


        [STAThread]
        static void Main(string[] args)
        {

             InitializeBugTrap(); //must be first


           
             Initialize();



            String resultsFile = null;
            String path = null;


            // With zero arguments, or more than one, both variables stay null and the GUI starts
            // with no file.
            if (args.Length == 1)
            {

                if (RESULT_EXTENSIONS.Any(x => args[0].EndsWith(x)))
                {
                    resultsFile = args[0];
                 
                }
                else
                {
                                    // Backslashes become forward slashes, so "C:\scans" becomes
                                    // "C:/scans".
                                    path = args[0].Replace('\\', '/').Replace('\"', '/');
                }
            }


            if (path != null)
            {
                // If the folder does not exist, Setup is never called, so file logging stays off
                // while processing still runs.
                if (Directory.Exists(path))
                {
                    // Adds a trailing slash so the log name joins correctly: "C:/scans" becomes
                    // "C:/scans/log.txt".
                    if(!path.EndsWith("/")) path = path + "/";

                    OwnLogFileTarget.Setup(path + "log.txt");
                }


                


                LocalizationHelper.InitializeCulture(true);


                // A null result is reported as failure. An empty collection logs neither the
                // success nor the failure message.
                var processingResults = IocFactory.Container.Resolve<IBusinessFacade>().Process(path, "results", null);
                if (processingResults != null)
                {
                    if (processingResults.Count > 0)
                        logger.Info(Resources.Language.SucessfullImagesAnalysis);
                }
                else
                {
                    logger.Info(Resources.Language.FailedImagesAnalysis);
                }

                logger.Info(Resources.Language.EnterKeyToExit);

                // Waits for a key so the console stays open until the user has read the output.
                Console.ReadKey();
            }

            else
            {


                 
                    // A null path turns off file logging in GUI mode.
                    OwnLogFileTarget.Setup(null);

                    var handle = GetConsoleWindow();

                    // Hide
                    ShowWindow(handle, SW_HIDE);


                    // The app is created before the main window because its constructor registers
                    // the dispatcher provider through Application.Current. This means the
                    // registration exists before the window and its view model are built.
                    TallarexGUIApp app = new TallarexGUIApp();

                    MainWindow mainWindow = new MainWindow(resultsFile);

                    // The factory captures mainWindow, so the dialogs it creates are owned by the
                    // main window.
                    IocFactory.Container.Register<IAboutDialog>(c => new AboutDialog()
                    {
                        Owner = mainWindow
                    });

                    // Run blocks until the window closes, so Main ends with the GUI.
                    app.Run(mainWindow);
            


            }
        }


        private static void Initialize()
        {
         



            // Only factories are registered here; each service is built by its lambda when it is
            // resolved.
            IocFactory.Container.Register<IBusinessFacade>(c => new BusinessFacade());
            IocFactory.Container.Register<IRecognition>(c => new RecognitionProcessor());
            IocFactory.Container.Register<IImagesProcessor>(c => new ImagesProcessor());
            IocFactory.Container.Register<ICSVHandler>(c => new CSVHandler());


        }

        private static void InitializeBugTrap()
        {
            //BugTrap settings
            ExceptionHandler.AppName = "Tallarex";
            // The version in reports and in the email subject comes from the executing assembly.
            ExceptionHandler.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            ExceptionHandler.DialogHeaderDetails= Resources.Language.BugTrapDialogHeaderDetails;
            ExceptionHandler.EmailSubject = string.Format(Resources.Language.BugTrapEmailSubject, ExceptionHandler.AppVersion);
            ExceptionHandler.MailToButtonText = Resources.Language.BugTrapMailToButtonText;
            ExceptionHandler.SaveButtonText = Resources.Language.BugTrapSaveButtonText;
            ExceptionHandler.FTPButtonText = Resources.Language.BugTrapFTPButtonText;
            ExceptionHandler.CloseButtonText = Resources.Language.BugTrapCloseButtonText;
            ExceptionHandler.SimpleDialogHeaderText = Resources.Language.BugTrapSimpleDialogHeaderText;
            ExceptionHandler.SimpleDialogText = Resources.Language.BugTrapSimpleDialogText;
            ExceptionHandler.SimpleDialogWebSiteText = Resources.Language.BugTrapSimpleDialogWebSiteText;
            ExceptionHandler.PleaseWaitText = Resources.Language.BugTrapPleaseWaitText;
            ExceptionHandler.ReportSentSuccessfullyText = Resources.Language.BugTrapReportSentSuccessfullyText;
            ExceptionHandler.ReportSentErrorText = Resources.Language.BugTrapReportSentErrorText;
            ExceptionHandler.SettingsGroupBoxText = Resources.Language.BugTrapSettingsGroupBoxText;
            ExceptionHandler.ScreenshotCheckboxText = Resources.Language.BugTrapScreenshotCheckboxText;
            ExceptionHandler.DatabaseDumpCheckboxText = Resources.Language.BugTrapDatabaseDumpCheckboxText;

            // These flags make BugTrap catch unhandled exceptions, describe the error, list
            // processes, take a screenshot and attach the report.
            ExceptionHandler.Flags = FlagsType.DetailedMode | FlagsType.AttachReport | FlagsType.ListProcesses | FlagsType.ScreenCapture | FlagsType.InterceptSUEF | FlagsType.DescribeError;
            ExceptionHandler.ReportFormat = ReportFormatType.Xml;
            // Reports are XML with no minidump attached.
            ExceptionHandler.DumpType = MinidumpType.NoDump;

            ExceptionHandler.SupportEMail = "bugs@support.example";
            ExceptionHandler.SupportURL = "http://www.support.example";
            ExceptionHandler.SupportHost = "ftp.support.example";
            ExceptionHandler.SupportUser = "<ftp-user>";
            ExceptionHandler.SupportPassword = "<ftp-password>";
            ExceptionHandler.SupportPort = 21;
            ExceptionHandler.SupportPath = "";
            ExceptionHandler.SmtpServer = "mail.support.example";
            ExceptionHandler.SmtpServerLogin = "<smtp-login>";
            ExceptionHandler.SmtpServerPassword = "<smtp-password>";
            ExceptionHandler.EmailSender = "reports@support.example";
        }
    }
}
