/*
 * Shows one of the two images of a processing result with up to three cross markers, and lets a
 * click move the selected marker. ShowImage picks ImageOutput1 or ImageOutput2 and loads its
 * bitmap from the image path. It builds a CrossViewModel for each point and marks the one equal to
 * the result's SelectedPoint. Clicked writes the click position into that point and asks both the
 * cross and the result view model to revalidate.
 */
using Tallarex.Contracts.Models;
using Tallarex.PresentationLayer.Assets.Binding;
using Tallarex.PresentationLayer.Interfaces;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace Tallarex.PresentationLayer.ViewModels
{
    public class ImageViewModel : BindableBase, IImageHandler
    {
        public BitmapImage Image
        {
            get { return image; }
            set 
            { 
                image = value;
                OnPropertyChanged(() => Image);
            }
        }

        /// <summary>
        /// Computed from selectedPoint with no backing field, so ShowImage raises its change
        /// notification by hand after it updates the selection.
        /// </summary>
        public Cursor MousePointer
        {
            get 
            {
                if (selectedPoint == null)
                {
                    return Cursors.Arrow;
                }

                return Cursors.Cross;
            }
        }

        public CrossViewModel Point1Cross
        {
            get { return point1Cross; }
            set 
            { 
                point1Cross = value;
                OnPropertyChanged(() => Point1Cross);
            }
        }

        public CrossViewModel Point2Cross 
        {
            get { return point2Cross; }
            set 
            { 
                point2Cross = value;
                OnPropertyChanged(() => Point2Cross);
            }
        }
        
        public CrossViewModel Point3Cross
        {
            get { return point3Cross; }
            set 
            { 
                point3Cross = value;
                OnPropertyChanged(() => Point3Cross);
            }
        }

        public ImageViewModel(ApplicationViewModel applicationViewModel)
        {
            this.applicationViewModel = applicationViewModel;
        }

        /// <summary>
        /// A null result clears the image, all crosses and the selection. Any index other than 1 or
        /// 2 throws NotSupportedException.
        /// </summary>
        internal void ShowImage(int imageIndex, ProcessingResultViewModel processingResultViewModel)
        {
            if (processingResultViewModel == null)
            {
                Image = null;
                imageOutput = null;

                Point1Cross = null;
                Point2Cross = null;
                Point3Cross = null;
                selectedPoint = null;
                OnPropertyChanged(() => MousePointer);

                return;
            }

            model = processingResultViewModel;

            if (imageIndex == 1)
            {
                imageOutput =  model.Model.Recognition.ImageOutput1;
            }
            else if (imageIndex == 2)
            {
                imageOutput = model.Model.Recognition.ImageOutput2;
            }
            else
            {
                throw new NotSupportedException();
            }
                        
            Image = new BitmapImage(new Uri(imageOutput.ImagePath));
                       
            // Points are compared with the result's selected point using ==. Later matches replace
            // earlier ones, so Point3 wins over Point2, and Point2 wins over Point1.
            selectedPoint = null;
            if (model.SelectedPoint != null)
            {
                Point1Cross = new CrossViewModel(imageOutput.Point1, imageOutput.Point1 == model.SelectedPoint.Model);
                if (Point1Cross.Selected)
                {
                    selectedPoint = point1Cross;
                }

                Point2Cross = new CrossViewModel(imageOutput.Point2, imageOutput.Point2 == model.SelectedPoint.Model);
                if (Point2Cross.Selected)
                {
                    selectedPoint = point2Cross;
                }

                // Point3 is optional. Without it, the third cross is cleared.
                if (imageOutput.Point3 != null)
                {
                    Point3Cross = new CrossViewModel(imageOutput.Point3, imageOutput.Point3 == model.SelectedPoint.Model);
                    if (Point3Cross.Selected)
                    {
                        selectedPoint = point3Cross;
                    }
                }
                else
                {
                    Point3Cross = null;
                }
            }
            else
            {
                // With no selected point in the result, every cross is drawn unselected and clicks
                // will move nothing.
                Point1Cross = new CrossViewModel(imageOutput.Point1, false);
                Point2Cross = new CrossViewModel(imageOutput.Point2, false);
                if (imageOutput.Point3 != null)
                {
                    Point3Cross = new CrossViewModel(imageOutput.Point3, false);
                }
                else
                {
                    Point3Cross = null;
                }
            }

            OnPropertyChanged(() => MousePointer);
        

        }

 

        private ApplicationViewModel applicationViewModel;
        private ProcessingResultViewModel model;
        private ImageOutput imageOutput;

        private BitmapImage image;

        private CrossViewModel point1Cross;
        private CrossViewModel point2Cross;
        private CrossViewModel point3Cross;
        private CrossViewModel selectedPoint;
              
        /// <summary>
        /// Does nothing when no point is selected. The cross holds the same RecognizedPoint object
        /// as the result's image output, so the new position changes the result's data as well as
        /// the marker.
        /// </summary>
        public void Clicked(Point point)
        {
            if (selectedPoint != null)
            {
                selectedPoint.Center.X = point.X;
                selectedPoint.Center.Y = point.Y;
                selectedPoint.Revalidate();
                model.Revalidate();
            }
        }
    }
}
