/*
 * Holds the main window's state: the results CSV path, the measured-items directory, the export
 * path, and the loading and results flags the view binds to. Setting either input path calls
 * SetupData. Once both paths are non-empty, SetupData runs the business facade's processing on a
 * background task, merges weights from the CSV by PigNumber, and hands the resulting view models
 * to ResultsView on the dispatcher. The allowSetup flag lets SetupResultsFile assign both paths
 * without starting the loads their setters would trigger, and then start a single one. Each
 * command is created on first read, and ExportCommand is re-checked through RefreshCommands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;
using Tallarex.PresentationLayer.Assets.Binding;
using Tallarex.PresentationLayer.Assets.Commands;
using Tallarex.PresentationLayer.Assets.Utils;
using Tallarex.PresentationLayer.Assets.Validation;
using Tallarex.PresentationLayer.Interfaces;
using Tallarex.PresentationLayer.Properties;
using Tallarex.PresentationLayer.Resources;
using System.Windows.Forms;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows.Threading;
using Tallarex.BusinessLayer.Interfaces;
using System.Diagnostics;
using Tallarex.Contracts.Interfaces;

namespace Tallarex.PresentationLayer.ViewModels
{
    public class ApplicationViewModel : ValidationBase
    {
        private string resultsFilePath;
        /// <summary>
        /// Copies the value into ExportFilePath, so an export targets the file the results came
        /// from unless another file is chosen. It then asks SetupData to reload, which only happens
        /// when allowSetup is true and the directory path is also set.
        /// </summary>
        public string ResultsFilePath
        {
            get { return resultsFilePath; }
            set
            {
                resultsFilePath = value;
                OnPropertyChanged(() => ResultsFilePath);
                ExportFilePath = value;
                SetupData(resultsFilePath, measuredItemsDirectoryPath);
            }
        }

        private string measuredItemsDirectoryPath;
        /// <summary>
        /// Setting this starts a reload through SetupData under the same conditions as
        /// ResultsFilePath.
        /// </summary>
        public string MeasuredItemsDirectoryPath
        {
            get { return measuredItemsDirectoryPath; }
            set
            {
                measuredItemsDirectoryPath = value;
                OnPropertyChanged(() => MeasuredItemsDirectoryPath);
                SetupData(resultsFilePath, measuredItemsDirectoryPath);
            }
        }

        private bool resultsVisible;
        private string exportFilePath;


        public string ExportFilePath
        {
            get { return exportFilePath; }
            set 
            {
                exportFilePath = value;
                OnPropertyChanged(() => ExportFilePath);
            }
        }

        private ImageViewModel imageView;

        private bool loadingVisible;

        private string loadingDataLabel;

        public ResultItemsViewModel ResultsView
        {
            get { return resultsView; }
            set 
            { 
                resultsView = value;
                OnPropertyChanged(() => ResultsView);
            }
        }

        /// <summary>
        /// Set from the return value of ResultsView.Setup. It gates both BrowseExportFile and
        /// Export.
        /// </summary>
        public bool ResultsVisible
        {
            get { return resultsVisible; }
            set 
            { 
                resultsVisible = value;
                    
                OnPropertyChanged(() => ResultsVisible);
            }
        }

        /// <summary>
        /// True while SetupData's background task runs. Both input browse methods do nothing while
        /// it is set, so neither path can change in the middle of a load.
        /// </summary>
        public bool LoadingVisible
        {
            get { return loadingVisible; }
            set 
            { 
                loadingVisible = value;
                
                OnPropertyChanged(() => LoadingVisible);
            }
        }

        /// <summary>
        /// During a load, the progress callback in SetupData rewrites this with a percentage.
        /// </summary>
        public string LoadingDataLabel
        {
            get { return loadingDataLabel; }
            set 
            { 
                loadingDataLabel = value;
                OnPropertyChanged(() => LoadingDataLabel);
            }
        }

        public ImageViewModel ImageView
        {
            get { return imageView; }
            set 
            { 
                imageView = value;
                OnPropertyChanged(() => ImageView);
            }
        }

        private DelegateCommand showAboutCommand;
        /// <summary>
        /// Each execution resolves an IAboutDialog from the container and shows it modally.
        /// </summary>
        public DelegateCommand ShowAboutCommand
        {
            get
            {
                if (showAboutCommand == null)
                {
                    showAboutCommand = new DelegateCommand(
                        () =>
                        {
                            IocFactory.Container.Resolve<IAboutDialog>().ShowDialog();
                        });
                }
                return showAboutCommand;
            }
        }

        private DelegateCommand browseResultsFileCommand;
        public DelegateCommand BrowseResultsFileCommand
        {
            get
            {
                if (browseResultsFileCommand == null)
                {
                    browseResultsFileCommand = new DelegateCommand(
                        () =>
                        {
                            BrowseResultsFile();
                        });
                }
                return browseResultsFileCommand;
            }
        }

        private DelegateCommand browseMeasuredItemsDirectoryCommand;
        public DelegateCommand BrowseMeasuredItemsDirectoryCommand
        {
            get
            {
                if (browseMeasuredItemsDirectoryCommand == null)
                {
                    browseMeasuredItemsDirectoryCommand = new DelegateCommand(
                        () =>
                        {
                            BrowseMeasuredItemsDirectory();
                        });
                }
                return browseMeasuredItemsDirectoryCommand;
            }
        }

        private DelegateCommand browseExportFileCommand;
        public DelegateCommand BrowseExportFileCommand
        {
            get
            {
                if (browseExportFileCommand == null)
                {
                    browseExportFileCommand = new DelegateCommand(
                        () =>
                        {
                            BrowseExportFile();
                        });
                }
                return browseExportFileCommand;
            }
        }

        private DelegateCommand exportCommand;
        /// <summary>
        /// Can execute only when ResultsView has a result list and no entry has HasError. An empty
        /// list also qualifies, because All returns true when there are no elements. The state is
        /// re-evaluated only when RefreshCommands calls Refresh.
        /// </summary>
        public DelegateCommand ExportCommand
        {
            get
            {
                if (exportCommand == null)
                {
                    exportCommand = new DelegateCommand(
                        () =>
                        {
                            Export();
                        },
                        () =>
                        {
                            return resultsView.ProcessingResults != null && resultsView.ProcessingResults.All(x => !x.HasError);
                        });
                }
                return exportCommand;
            }
        }

        /// <summary>
        /// Both child view models receive this instance. The allowSetup field is false until the
        /// last step, so SetupData returns at once for any call made before construction finishes.
        /// </summary>
        public ApplicationViewModel()
        {
            ResultsView = new ResultItemsViewModel(this);
            ImageView = new ImageViewModel(this);
            allowSetup = true;
        }

        private readonly object syncLock = new object();
        private ResultItemsViewModel resultsView;
        private bool allowSetup;

        /// <summary>
        /// Loads a chosen results file. When the file exists, its directory also becomes the
        /// measured-items directory.
        /// </summary>
        public void SetupResultsFile(string filename)
        {
            FileInfo finfo = new FileInfo(filename);
            if (finfo.Exists)
            {
                // Both setters below would otherwise call SetupData, the first one still with the
                // old directory. The flag suppresses those calls, so exactly one load runs, with
                // the final pair of paths.
                allowSetup = false;
                ResultsFilePath = filename;
                MeasuredItemsDirectoryPath = finfo.Directory.FullName;
                allowSetup = true;
                SetupData(resultsFilePath, measuredItemsDirectoryPath);
            }
            else
            {
                // For a missing file the path is stored and shown, but no load starts and the
                // directory stays as it was.
                allowSetup = false;
                ResultsFilePath = filename;
                allowSetup = true;
            }
        }

        /// <summary>
        /// Extends the base refresh so the export button's enabled state follows the current
        /// results.
        /// </summary>
        public override void RefreshCommands()
        {
            base.RefreshCommands();
            ExportCommand.Refresh();
        }

        private void InitializePaths()
        {
            try
            {
                string resultsFilePath = Settings.Default["ResultsFilePath"] as string;
                if (resultsFilePath != null)
                {
                    ResultsFilePath = resultsFilePath;
                }
            }
            catch
            {
                ResultsFilePath = "";
                Settings.Default.Properties.Add(new SettingsProperty("ResultsFilePath") { DefaultValue = "" });
                Settings.Default.Save();
            }

            try
            {
                string measuredItemsDirectoryPath = Settings.Default["MeasuredItemsDirectoryPath"] as string;
                if (measuredItemsDirectoryPath != null)
                {
                    MeasuredItemsDirectoryPath = measuredItemsDirectoryPath;
                }
            }
            catch 
            {
                MeasuredItemsDirectoryPath = "";
                Settings.Default.Properties.Add(new SettingsProperty("MeasuredItemsDirectoryPath") { DefaultValue = "" });
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Opens a CSV picker and is ignored while a load is in progress. A chosen file goes
        /// through SetupResultsFile, which also replaces the measured-items directory.
        /// </summary>
        private void BrowseResultsFile()
        {
            if (!LoadingVisible)
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "CSV Files (.csv)|*.csv";
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    SetupResultsFile(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Ignored during a load. The current directory is pre-selected when one is set, and the
        /// using block disposes the dialog.
        /// </summary>
        private void BrowseMeasuredItemsDirectory()
        {
            if (!LoadingVisible)
            {
                using (FolderBrowserDialog fileDialog = new FolderBrowserDialog())
                {
                    fileDialog.ShowNewFolderButton = false;
                    fileDialog.RootFolder = Environment.SpecialFolder.MyComputer;

                    if (!String.IsNullOrWhiteSpace(MeasuredItemsDirectoryPath))
                    {
                        fileDialog.SelectedPath = MeasuredItemsDirectoryPath;
                    }

                    if (fileDialog.ShowDialog() == DialogResult.OK)
                    {
                        MeasuredItemsDirectoryPath = fileDialog.SelectedPath;
                    }
                }
            }
        }

        /// <summary>
        /// Works only once results are shown. CheckFileExists is off so that a new file name can be
        /// typed. The choice only sets ExportFilePath and writes nothing.
        /// </summary>
        private void BrowseExportFile()
        {
            if (ResultsVisible)
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "CSV Files (.csv)|*.csv";
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                fileDialog.CheckFileExists = false;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    ExportFilePath = fileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Does nothing unless results are shown and the list is non-empty. If at least one export
        /// model has a Status above zero, the export models of all results go to the CSV handler.
        /// Otherwise a nothing-to-export warning appears. The handler's boolean return picks the
        /// success or failure message.
        /// </summary>
        private void Export()
        {
            if (ResultsVisible)
            {
                ICSVHandler csvHandler = IocFactory.Container.Resolve<ICSVHandler>();
                if (this.ResultsView != null && this.ResultsView.ProcessingResults != null && this.ResultsView.ProcessingResults.Count > 0)
                {
                    if (resultsView.ProcessingResults.Any(x => x.ExportModel().Status > 0))
                    {
                        if (csvHandler.StoreResults(this.ResultsView.ProcessingResults.Select(x => x.ExportModel()).ToList(), this.exportFilePath, null))
                        {
                            System.Windows.Forms.MessageBox.Show(Resources.Language.ExportSucessfull, Resources.Language.FatThicknessAnalysis, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(Resources.Language.ExportFailed, Resources.Language.FatThicknessAnalysis, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Resources.Language.NothingToExport, Resources.Language.FatThicknessAnalysis, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once while allowSetup is false or while either path is null or empty, so
        /// setting only one path never starts a load.
        /// </summary>
        private void SetupData(string resultsFilePath, string measuredItemsDirectoryPath)
        {
            if (!allowSetup)
            {
                return;
            }

            if (!String.IsNullOrEmpty(resultsFilePath) && !String.IsNullOrEmpty(measuredItemsDirectoryPath))
            {
                LoadingDataLabel = Language.LoadingData;
                LoadingVisible = true;
                // Processing runs on a thread-pool task. Every change to a bound property from
                // inside it goes through the dispatcher's BeginInvoke.
                var task = Task.Factory.StartNew(() => 
                {
                    // The worker thread gets its own LocalizationHelper.InitializeCulture call
                    // before it reads localized strings, and the dispatcher callback below makes
                    // the same call.
                    LocalizationHelper.InitializeCulture(false);

                    List<ProcessingResult> processResults = IocFactory.Container.Resolve<IBusinessFacade>().Process(measuredItemsDirectoryPath, null, progress =>
                    {
                        IocFactory.Container.Resolve<IDispatcherProvider>().CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            // Progress is a fraction scaled to a whole percent by truncation, so
                            // 0.456 becomes 45.6 and is shown as 45%.
                            LoadingDataLabel = Language.LoadingData + "... " + ((int)(progress * 100)).ToString() + "%";
                        }), DispatcherPriority.Background);
                    });

                    List<ProcessingResultViewModel> results = new List<ProcessingResultViewModel>();
                    // Only items whose PigNumber appears in the results CSV are kept. If the CSV
                    // is missing or Process returns null, the list stays empty and an empty result
                    // set is shown.
                    if (processResults != null && !String.IsNullOrEmpty(resultsFilePath) && File.Exists(resultsFilePath))
                    {
                        FileInfo finfo = new FileInfo(resultsFilePath);
                        List<ProcessingResult> loadedResults = IocFactory.Container.Resolve<ICSVHandler>().GetResults(finfo);
                        foreach (var processResult in processResults)
                        {
                            // When the CSV holds the same pig number more than once, the first
                            // matching row is used.
                            ProcessingResult loadedResult = loadedResults.FirstOrDefault(x => x.PigNumber == processResult.PigNumber);
                            if (loadedResult != null)
                            {
                                // A positive weight from the CSV fills in the weight the images
                                // lacked and marks the item Ok.
                                if (processResult.Status == ImageOutputStatus.FailedMissingPigWeight && loadedResult.Weight > 0)
                                {
                                    processResult.Status = ImageOutputStatus.Ok;
                                    processResult.Message = Language.AnalysisOK;
                                    processResult.Weight = loadedResult.Weight;
                                }
                                results.Add(new ProcessingResultViewModel(processResult, resultsView));
                            }
                        }
                    }

                    // The return value of Setup decides whether results are shown, and the loading
                    // overlay is hidden in the same dispatcher call.
                    IocFactory.Container.Resolve<IDispatcherProvider>().CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        LocalizationHelper.InitializeCulture(false);
                        ResultsVisible = resultsView.Setup(results);

                        LoadingVisible = false;
                    }), DispatcherPriority.Background);
                });

                // A failed analysis or an unreadable results file shows an empty list and the
                // error instead of leaving the loading overlay up.
                task.ContinueWith(t => IocFactory.Container.Resolve<IDispatcherProvider>().CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    ResultsVisible = resultsView.Setup(new List<ProcessingResultViewModel>());
                    LoadingVisible = false;
                    // Shows only the inner exception's message from the faulted task. This
                    // continuation runs solely when the task faults.
                    System.Windows.Forms.MessageBox.Show(t.Exception.InnerException.Message, Resources.Language.FatThicknessAnalysis, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }), DispatcherPriority.Background), TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }
}
