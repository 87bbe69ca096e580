using System.Windows;

namespace Tallarex.PresentationLayer.Interfaces
{
    /// <summary>
    /// Interface for some types of polyline objects to have possibility handle mouse click.
    /// </summary>
    public interface IImageHandler
    {
        /// <summary>
        /// Point is the WPF click position.
        /// </summary>
        void Clicked(Point point);
    }
}
