/*
 * Holds two coordinate pairs and two visibility flags as settable properties; each setter stores
 * the value, then calls the base class OnPropertyChanged with a lambda naming that property.
 */
using System.Windows;
using Tallarex.PresentationLayer.Assets.Binding;

namespace Tallarex.PresentationLayer.ViewModels
{
    public class PointViewModel : BindableBase
    {
        /// <summary>
        /// Setters have no equality check, so OnPropertyChanged is called on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private double x1;
        public double X1
        {
            get { return x1; }
            set
            {
                x1 = value;
                OnPropertyChanged(() => X1);
            }
        }

        private double x2;
        public double X2
        {
            get { return x2; }
            set
            {
                x2 = value;
                OnPropertyChanged(() => X2);
            }
        }

        private double y1;
        public double Y1
        {
            get { return y1; }
            set
            {
                y1 = value;
                OnPropertyChanged(() => Y1);
            }
        }

        private double y2;
        public double Y2
        {
            get { return y2; }
            set
            {
                y2 = value;
                OnPropertyChanged(() => Y2);
            }
        }

        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Visible is separate from IsVisible; nothing here keeps the two in step, and the
        /// constructor leaves Visible at its default.
        /// </summary>
        private Visibility visible;
        public Visibility Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                OnPropertyChanged(() => Visible);
            }
        }

        /// <summary>
        /// Arguments come in x1, y1, x2, y2 order. Assigning through the properties calls
        /// OnPropertyChanged once per value during construction.
        /// </summary>
        public PointViewModel(double _x1, double _y1, double _x2, double _y2,
                              bool _isVisible = true)
        {
            X1 = _x1; X2 = _x2;
            Y1 = _y1; Y2 = _y2;
            IsVisible = _isVisible;
        }
    }
}
