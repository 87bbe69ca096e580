using System;

namespace Tallarex.PresentationLayer.Interfaces
{
    /// <summary>
    /// Information window for application.
    /// </summary>
    public interface IAboutDialog
    {
        /// <summary>
        /// Null, true or false as returned by the dialog.
        /// </summary>
        Nullable<bool> ShowDialog();
    }
}
