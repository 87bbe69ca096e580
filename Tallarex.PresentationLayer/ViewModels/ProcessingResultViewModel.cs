using System;
using System.Collections.Generic;
using System.Linq;
using Tallarex.Contracts.Models;
using System.Collections.ObjectModel;
using Tallarex.Contracts.Utils;
using System.IO;
using Tallarex.PresentationLayer.Assets.Commands;
using Tallarex.PresentationLayer.Resources;
using Tallarex.PresentationLayer.Assets.Validation;

namespace Tallarex.PresentationLayer.ViewModels
{
    /// <summary>
    /// ViewModel for ProcessingResult
    /// </summary>
    public class ProcessingResultViewModel : ValidationBase
    {
        #region Private fields
        private ProcessingResult model;
        private RecognizedPointViewModel selectedPoint;
        private ObservableCollection<RecognizedPointViewModel> imagePoints1;
        private RecognizedPointViewModel selectedImage1Point;
        private ObservableCollection<RecognizedPointViewModel> imagePoints2;
        private RecognizedPointViewModel selectedImage2Point;
        #endregion

        #region Private and protected fields
        private DelegateCommand showImage1Command;
        private DelegateCommand showImage2Command;
        private ResultItemsViewModel parent;
        private string weight;
        private bool image1Visible;
        private bool image2Visible;
        private string message;
        #endregion

        #region Public members
        /// <summary>
        /// Model
        /// </summary>
        public ProcessingResult Model { get { return model; } }

        /// <summary>
        /// Number of item
        /// </summary>
        public string Number
        {
            get
            {
                // Zero and negative numbers both count as "no number", so they display as a dash
                // rather than a value.
                if (model.PigNumber > 0)
                {
                    return model.PigNumber.ToString();
                }
                else
                {
                    return "-";
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    int dummy;
                    if (int.TryParse(value, out dummy))
                    {
                        // Non-numeric or empty input is stored as -1, which the getter then shows
                        // as "-"; the typed text is not kept.
                        model.PigNumber = Convert.ToInt32(value);
                    }
                    else
                    {
                        model.PigNumber = -1;
                    }
                }
                else
                {
                    model.PigNumber = -1;
                }
                OnPropertyChanged(() => Number);         
            }
        }

        /// <summary>
        /// Weight of item
        /// </summary>
        public string Weight
        {
            get
            {
                return weight;
            }
            set
            {                
                weight = value;
                OnPropertyChanged(()=>Weight);
            }
        }

        /// <summary>
        /// String representation of measured fat thickness in point 1
        /// </summary>
        public string FatThickness1
        {
            get
            {
                // Thicknesses exist only for statuses ordered after FailedMissingPigId, so this
                // relies on the declaration order of ImageOutputStatus; at or below it Recognition
                // is not read and a dash is shown.
                if (model.Status > ImageOutputStatus.FailedMissingPigId)
                {
                    // Rounded to two decimals with a unit, e.g. 12.345 becomes "12.35 mm" if
                    // StringHelper.Double rounds rather than truncates.
                    return StringHelper.Double(model.Recognition.GetFatThickness1(), 2) + " mm";
                }
                else
                {
                    return "-";
                }
            }            
        }

        /// <summary>
        /// String representation of measured fat thickness in point 2
        /// </summary>
        public string FatThickness2
        {
            get
            {
                if (model.Status > ImageOutputStatus.FailedMissingPigId)
                {
                    return StringHelper.Double(model.Recognition.GetFatThickness2(), 2) + " mm";
                }
                else
                {
                    return "-";
                }
            }            
        }

        /// <summary>
        /// String representation of measured muscle thickness
        /// </summary>
        public string MuscleThickness
        {
            get
            {
                if (model.Status > ImageOutputStatus.FailedMissingPigId)
                {
                    return StringHelper.Double(model.Recognition.GetMuscleThickness(), 2) + " mm";
                }
                else
                {
                    return "-";
                }
            }            
        }
        #endregion

        #region Commands
        /// <summary>
        /// Name of first image
        /// </summary>
        public string Image1Name
        {
            get
            {
                // Only the file name is shown, e.g. a path ending in "scan_01.png" yields
                // "scan_01.png"; this reads ImageOutput1 without the status check the thickness
                // getters have.
                return (new FileInfo(model.Recognition.ImageOutput1.ImagePath)).Name;
            }
        }

        /// <summary>
        /// Name of second image
        /// </summary>
        public string Image2Name
        {
            get
            {
                return (new FileInfo(model.Recognition.ImageOutput2.ImagePath)).Name;
            }
        }

        /// <summary>
        /// Points of image 1
        /// </summary>
        public ObservableCollection<RecognizedPointViewModel> ImagePoints1
        {
            get
            {
                return imagePoints1;
            }
            set
            {
                imagePoints1 = value; 
                OnPropertyChanged(()=>ImagePoints1);
            }
        }
        
        /// <summary>
        /// Selected point from image1
        /// </summary>
        public RecognizedPointViewModel SelectedImage1Point
        {
            get
            { 
                return selectedImage1Point;             
            }
            set
            {                                                      
                selectedImage1Point = value;
                OnPropertyChanged(() => SelectedImage1Point);

                // A null selection only clears; it must not open the image, because ShowImage2
                // sets this property to null while switching images.
                if (value != null) ShowImage1(selectedImage1Point);
            }
        }
        
        /// <summary>
        /// Points of image 2
        /// </summary>
        public ObservableCollection<RecognizedPointViewModel> ImagePoints2
        {
            get
            {
                return imagePoints2;
            }
            set
            {
                imagePoints2 = value;
                OnPropertyChanged(() => ImagePoints2);
            }
        }

        /// <summary>
        /// Selected point from image2
        /// </summary>
        public RecognizedPointViewModel SelectedImage2Point
        {
            get
            {
                return selectedImage2Point;             
            }
            set
            {                                                                      
                selectedImage2Point = value;
                OnPropertyChanged(() => SelectedImage2Point);

                // Null is skipped here too, so clearing this selection from ShowImage1 does not
                // reopen image 2 and loop back.
                if (value != null) ShowImage2(selectedImage2Point); 
            }
        }

        /// <summary>
        /// There should be property for selection point of 1st fat thickness (because of nice navigation)
        /// </summary>
        public RecognizedPointViewModel SelectedPoint
        {
            get
            {
                return selectedPoint;
            }
            set
            {
                //unselect previous
                if (selectedPoint != null)
                {
                    // Only one point carries the highlight at a time: the previous one is cleared
                    // before the new one is flagged.
                    selectedPoint.PointSelected = false;
                }

                //change selection                
                selectedPoint = value;
                OnPropertyChanged(() => SelectedPoint);

                //select current
                if (selectedPoint != null)
                {
                    selectedPoint.PointSelected = true;
                }
            }
        }

        /// <summary>
        /// Visibility of first image
        /// </summary>
        public bool Image1Visible
        {
            get
            {
                return image1Visible;
            }
            set
            {
                image1Visible = value; 
                OnPropertyChanged(()=>Image1Visible);
            }
        }

        /// <summary>
        /// Visibility of second image
        /// </summary>
        public bool Image2Visible
        {
            get
            {
                return image2Visible;
            }
            set
            {
                image2Visible = value;
                OnPropertyChanged(() => Image2Visible);
            }
        }
        
        /// <summary>
        /// Show first image
        /// </summary>
        public DelegateCommand ShowImage1Command
        {
            get
            {
                if (showImage1Command == null)
                {
                    showImage1Command = new DelegateCommand(() =>
                    {                        
                        ShowImage1(null);
                    });
                }
                return showImage1Command;
            }
        }

        /// <summary>
        /// Show second image
        /// </summary>
        public DelegateCommand ShowImage2Command
        {
            get
            {
                if (showImage2Command == null)
                {
                    showImage2Command = new DelegateCommand(()=>
                    {
                        ShowImage2(null);
                    });
                }
                return showImage2Command;
            }
        }
        #endregion

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                OnPropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Ctor for ProcessingResultViewModel
        /// </summary>
        /// <param name="model">Processing result</param>
        /// <param name="parent">Parent view model</param>
        public ProcessingResultViewModel(ProcessingResult model, ResultItemsViewModel parent)
        {
            //add validation rule
            AddValidationRule(()=>Weight,(x)=>
            {
                // Weight must parse as an integer with 0 < weight < 1000, so "999" passes and
                // "1000", "0" and "-" fail.
                return new IntegerValidationRule(x, false).GreaterThanZero().LessThan(1000);
            });

            //save parent
            this.parent = parent;

            //save model
            this.model = model;

            //check model, if status
            if (model.Status > ImageOutputStatus.FailedMissingPigId)
            {
                // Recognised results show the model message when there is one and otherwise the
                // generic success text.
                if (string.IsNullOrEmpty(model.Message))
                {
                    Message = Language.AnalysisOK;
                }
                else
                {
                    Message = model.Message;
                }

                //create list of points for image1
                List<RecognizedPoint> recognizedPoints1 = new List<RecognizedPoint>()
                {
                   model.Recognition.ImageOutput1.Point1,
                   model.Recognition.ImageOutput1.Point2,
                };
                // Points 1 and 2 are always listed; point 3 is optional and added only when
                // present.
                if (model.Recognition.ImageOutput1.Point3 != null)
                {
                    recognizedPoints1.Add(model.Recognition.ImageOutput1.Point3);
                }

                //convert the list to list of view models and load to observable list for first image
                int index1 = 1;
                ImagePoints1 = new ObservableCollection<RecognizedPointViewModel>(recognizedPoints1
                    .Select(x => new RecognizedPointViewModel(x, index1++)));

                //create list of points for image2
                List<RecognizedPoint> recognizedPoints2 = new List<RecognizedPoint>()
                {
                   model.Recognition.ImageOutput2.Point1,
                   model.Recognition.ImageOutput2.Point2,
                };
                if (model.Recognition.ImageOutput2.Point3 != null)
                {
                    recognizedPoints2.Add(model.Recognition.ImageOutput2.Point3);
                }

                //convert the list to list of view models and load to observable list foro second image
                int index2 = 1;
                ImagePoints2 = new ObservableCollection<RecognizedPointViewModel>(recognizedPoints2
                    .Select(x => new RecognizedPointViewModel(x, index2++)));
            }
            else
            {
                Message = model.Message;
            }

            //setup weight
            if (model.Weight > 0)
            {
                Weight = model.Weight.ToString();
            }
            else
            {
                // A missing weight becomes "-", which fails the integer rule, so such items start
                // in error until the user enters a weight.
                Weight = "-";
            }

            //validate weight
            ValidationExecute("Weight", false);
        }

        /// <summary>
        /// RefreshCommands
        /// </summary>
        public override void RefreshCommands()
        {
            base.RefreshCommands();
            // Forwarding the refresh lets parent commands react to this item's validity.
            parent.RefreshCommands();
        }

        /// <summary>
        /// Export model
        /// </summary>
        /// <returns></returns>
        internal ProcessingResult ExportModel()
        {
            if (!HasError)
            {
                // Only items missing their weight take the entered weight and are promoted to Ok;
                // other statuses are returned untouched.
                if (model.Status == ImageOutputStatus.FailedMissingPigWeight)
                {
                    // Safe to parse only because HasError is false, which means the Weight rule
                    // accepted this text.
                    model.Weight = int.Parse(weight);
                    model.Status = ImageOutputStatus.Ok;
                }
                return model;
            }
            else
            {
                // Callers must check HasError first; exporting an item with an invalid weight
                // throws.
                throw new InvalidOperationException("Attempt to load invalid model");
            }
        }
        
        /// <summary>
        /// Revalidate
        /// </summary>
        internal void Revalidate()
        {            
            //fat 1
            OnPropertyChanged(() => FatThickness1);

            //fat 2
            OnPropertyChanged(() => FatThickness2);

            //muscle
            OnPropertyChanged(() => MuscleThickness);
        }

        
        /// <summary>
        /// Show first image
        /// </summary>
        /// <param name="selectedPoint1">Selected point1</param>
        private void ShowImage1(RecognizedPointViewModel selectedPoint1)
        {
            // Only one image of an item is visible at a time; the other image's selection is
            // cleared before the shared selected point is set.
            Image1Visible = true;
            Image2Visible = false;
            SelectedImage2Point = null;
            SelectedPoint = selectedPoint1;         
            // Passing a null point from the command shows the whole image with no point
            // highlighted.
            parent.ShowImage(1, this);
        }

        /// <summary>
        /// Show second image
        /// </summary>
        /// <param name="selectedPoint2">Selected point2</param>
        private void ShowImage2(RecognizedPointViewModel selectedPoint2)
        {
            Image1Visible = false;
            Image2Visible = true;
            SelectedImage1Point = null;
            SelectedPoint = selectedPoint2;           
            parent.ShowImage(2, this);
        }

        /// <summary>
        /// Reset
        /// </summary>
        internal void Reset()
        {
            // Clears the highlight first so the previously selected point's flag is reset before
            // the per-image selections are dropped.
            SelectedPoint = null;
            Image1Visible = false;
            Image2Visible = false;
            SelectedImage1Point = null;
            SelectedImage2Point = null;
        }
    }
}
