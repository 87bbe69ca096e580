/*
 * Draws a cross marker for one recognized point. Setting Center rebuilds a vertical and a
 * horizontal segment that each reach diameter on either side of the point. With the default of 10,
 * a center at (50, 30) gives a vertical arm from (50, 20) to (50, 40) and a horizontal arm from
 * (40, 30) to (60, 30).
 */
using Tallarex.Contracts.Models;
using Tallarex.PresentationLayer.Assets.Binding;
using System.Windows.Media;
using System.Windows;

namespace Tallarex.PresentationLayer.ViewModels
{
    public class CrossViewModel : BindableBase
    {
        public Brush Brush 
        {
            get { return brush; }
            set 
            { 
                brush = value;
                OnPropertyChanged(() => Brush);
            }
        }

        public RecognizedPoint Center
        {
            get { return center; }
            set 
            { 
                center = value;
                OnPropertyChanged(() => Center);

                // A null center removes both arms.
                if (center != null)
                {
                    Vertical = new PointViewModel(center.X, center.Y - diameter, center.X, center.Y + diameter, true);
                    Horizontal = new PointViewModel(center.X - diameter, center.Y, center.X + diameter, center.Y, true);
                }
                else
                {
                    Vertical = null;
                    Horizontal = null;
                }
            }
        }

        public PointViewModel Vertical 
        {
            get { return vertical;}
            set 
            { 
                vertical = value;
                OnPropertyChanged(() => Vertical);
            }
        }


        public PointViewModel Horizontal
        {
            get { return horizontal; }
            set 
            { 
                horizontal = value;
                OnPropertyChanged(() => Horizontal);
            }
        }

        public bool Selected { get; set; }

        private RecognizedPoint center;

        private double diameter = 10.0;
        private PointViewModel vertical;
        private PointViewModel horizontal;

        private Brush brush;

        /// <summary>
        /// The brush is chosen once here: yellow for the selected cross and red otherwise. Changing
        /// Selected later does not recolor the marker.
        /// </summary>
        public CrossViewModel(RecognizedPoint _center, bool selected)
        {
            Selected = selected;
            Center = _center;
            if (selected)
            {
                Brush = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            }
            else
            {
                Brush = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
        }

        /// <summary>
        /// Reassigns the same center so the arms are rebuilt after its X and Y were changed in
        /// place, as ImageViewModel.Clicked does. Changing the point's coordinates alone raises no
        /// notification here.
        /// </summary>
        internal void Revalidate()
        {
            Center = center;
        }
    }
}
