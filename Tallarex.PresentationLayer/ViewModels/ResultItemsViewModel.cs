/*
 * Holds the processing result items shown in the results window and tracks which one is selected.
 * Each ProcessingResultViewModel keeps this object as its parent and calls back into it for two
 * things: showing one of its images, and refreshing commands. Both calls are passed on to the
 * shared ApplicationViewModel. Changing the selected item resets the item that was selected before
 * and clears the image view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tallarex.Contracts.Models;
using Tallarex.PresentationLayer.Assets.Commands;
using Tallarex.PresentationLayer.Resources;
using Tallarex.PresentationLayer.Assets.Validation;

namespace Tallarex.PresentationLayer.ViewModels
{
    /// <summary>
    /// Window with items
    /// </summary>
    public class ResultItemsViewModel : ValidationBase
    {
        #region Private fields
        private ApplicationViewModel applicationViewModel;
        private ObservableCollection<ProcessingResultViewModel> processingResults;
        private ProcessingResultViewModel selectedResult;
        #endregion

        #region Public members
        /// <summary>
        /// Processing results
        /// </summary>
        public ObservableCollection<ProcessingResultViewModel> ProcessingResults
        {
            get
            {
                return processingResults;
            }
            set
            {
                processingResults = value;
                OnPropertyChanged(() => ProcessingResults);
                // Replacing the collection also pushes a command refresh up to the application
                // view model.
                RefreshCommands();
            }
        }

        /// <summary>
        /// This is ProcessingResult 
        /// </summary>
        public ProcessingResultViewModel SelectedResult
        {
            get
            {
                return selectedResult;
            }
            set
            {
                // Assigning the item that is already selected does nothing, so the image view is
                // not cleared.
                if (selectedResult != value)
                {
                    if (selectedResult != null)
                    {
                        // Reset clears the old item's selected points and image visibility flags.
                        selectedResult.Reset();
                    }
                    
                    selectedResult = value;
                    OnPropertyChanged(()=>SelectedResult);
                    // Every real change, including a change to null, sends index 0 with no item to
                    // the image view; the items themselves send index 1 or 2.
                    applicationViewModel.ImageView.ShowImage(0, null);                    
                }
            }
        }

        /// <summary>
        /// Ctor for ResultItemsViewModel
        /// </summary>
        public ResultItemsViewModel(ApplicationViewModel applicationViewModel)
        {
            this.applicationViewModel = applicationViewModel;
        }

        /// <summary>
        /// Setup processing results
        /// </summary>
        /// <param name="results"></param>
        public bool Setup(List<ProcessingResultViewModel> results)
        {
            ProcessingResults = new ObservableCollection<ProcessingResultViewModel>(results);
            // An empty list returns false; a null list throws when the collection is built.
            return ProcessingResults.Count > 0;
        }
        #endregion

        /// <summary>
        /// ShowImage
        /// </summary>
        /// <param name="imageIndex"></param>
        /// <param name="processingResultViewModel"></param>
        internal void ShowImage(int imageIndex, ProcessingResultViewModel processingResultViewModel)
        {
            // Called from ProcessingResultViewModel.ShowImage1 and ShowImage2 with index 1 or 2
            // and the calling item.
            applicationViewModel.ImageView.ShowImage(imageIndex,processingResultViewModel);                        
        }

        /// <summary>
        /// RefreshCommands
        /// </summary>
        public override void RefreshCommands()
        {
            base.RefreshCommands();
            // Items call this from their own RefreshCommands, so a weight validation in any item
            // reaches the application view model.
            applicationViewModel.RefreshCommands();
        }
    }
}
