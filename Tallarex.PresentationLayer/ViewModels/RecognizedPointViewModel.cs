using Tallarex.Contracts.Models;
using Tallarex.PresentationLayer.Assets.Binding;
using Tallarex.PresentationLayer.Resources;

namespace Tallarex.PresentationLayer.ViewModels
{
    /// <summary>
    /// One recognized point of an image, listed by its number for selection.
    /// </summary>
    public class RecognizedPointViewModel : BindableBase
    {
        #region Private fields
        private RecognizedPoint model;
        private bool pointSelected;
        #endregion

        #region Public members
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        public RecognizedPoint Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Is point selected?
        /// </summary>
        public bool PointSelected
        {
            get
            {
                return pointSelected;
            }
            set
            {
                pointSelected = value;
                OnPropertyChanged(()=>PointSelected);
            }
        }
        #endregion

        /// <summary>
        /// Ctor for RecognizedPointViewModel
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="index">Number of point</param>
        public RecognizedPointViewModel(RecognizedPoint model,int index)
        {
            this.model = model;
            // Name is the position passed by the caller, not data from the point itself.
            Name = index.ToString();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
