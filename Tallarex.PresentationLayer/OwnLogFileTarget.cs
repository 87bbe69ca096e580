/*
 * An NLog target registered under the name OwnLogFileTarget. It appends each rendered log event as
 * one line to a file. The path is static and shared by all instances, so Setup must run before
 * events are written. While the path is null, events are dropped.
 */
using System;
using System.IO;
using System.Windows;
using NLog;
using Tallarex.PresentationLayer.Resources;
using NLog.Layouts;
using NLog.Targets;

namespace Tallarex.PresentationLayer
{
    [Target("OwnLogFileTarget")]
    public sealed class OwnLogFileTarget : TargetWithLayout
    {
        private static String PathToFile;

        public OwnLogFileTarget()
        {

        }

        public static void Setup(String path)
        {
            // PathToFile stays set even if emptying the file fails, so later writes still try the
            // same path.
            PathToFile = path;

            if (PathToFile != null)
            {
                try
                {
                    // This creates the file or truncates an existing one, so each run starts with
                    // an empty log.
                    File.WriteAllText(path, "");
                    Console.WriteLine(String.Format(Resources.Language.CreatingLogFile, path));
                }
                catch
                {
                    Console.WriteLine(Resources.Language.LogFileError);
                    MessageBox.Show(Resources.Language.LogFileError, Resources.Language.FatThicknessAnalysis, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

        }



        protected override void Write(LogEventInfo logEvent)
        {
            if (PathToFile != null)
            {
                string logMessage = this.Layout.Render(logEvent);

                try
                {
                    // Each event is written on its own line with CRLF line endings.
                    File.AppendAllText(PathToFile, logMessage + "\r\n");

                }
                catch
                {

                }


            }
        }
    }
}
