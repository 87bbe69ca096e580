/*
 * Hosts the main window. The constructor sets the culture, restores the window's size, position
 * and state from user settings, makes a new ApplicationViewModel the data context, and loads a
 * results CSV if one was passed in. Closing writes the geometry back to settings. Weight text
 * boxes push their text to the binding source on Enter or when focus leaves, and select all their
 * text on focus so typing replaces the old value. Clicks on the preview go to the view model's
 * image handler.
 */
using Tallarex.Contracts.Utils;
using Tallarex.PresentationLayer.Assets.Utils;
using Tallarex.PresentationLayer.Interfaces;
using Tallarex.PresentationLayer.ViewModels;
using Tallarex.PresentationLayer.Views;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Tallarex.PresentationLayer
{
    public partial class MainWindow : Window
    {
        public ApplicationViewModel ViewModel
        {
            get { return (ApplicationViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register("ViewModel", typeof(ApplicationViewModel), typeof(MainWindow), new UIPropertyMetadata(null));


        public MainWindow(String initialCsvPath = null)
        {
            // The culture is set before InitializeComponent, so any localized text the XAML loads
            // is resolved under that culture.
            LocalizationHelper.InitializeCulture(true);


            InitializeComponent();
            // These run after InitializeComponent, so the saved values override any size or
            // position given in the XAML.
            this.Height = Properties.Settings.Default.WindowHeight;
            this.Width = Properties.Settings.Default.WindowWidth;
            this.Top = Properties.Settings.Default.WindowTop;
            this.Left = Properties.Settings.Default.WindowLeft;
            this.WindowState = Properties.Settings.Default.WindowState;
            // The view model is stored in the dependency property and also set as DataContext, so
            // bindings in the XAML resolve against it.
            ViewModel = new ApplicationViewModel();
            this.DataContext = ViewModel;

            // The path is null when the program starts without a CSV argument, and then no results
            // file is loaded.
            if(initialCsvPath!=null)
            {
                ViewModel.SetupResultsFile(initialCsvPath);
            }
        }



        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // These values are written back on closing, and the constructor reads them on the next
            // start.
            Properties.Settings.Default.WindowHeight = this.Height;
            Properties.Settings.Default.WindowWidth = this.Width;
            Properties.Settings.Default.WindowTop = this.Top;
            Properties.Settings.Default.WindowLeft = this.Left;
            Properties.Settings.Default.WindowState = this.WindowState;
            Properties.Settings.Default.Save();
        }

        private void weightTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // A TextBox.Text binding updates its source on focus loss by default, so Enter pushes
            // the value at once. Selecting all the text afterwards lets the next number typed
            // replace it.
            if (e.Key == Key.Return)
            { 
                var tBox = (TextBox)sender;

                UpdateControlBindingSource(tBox);

                tBox.SelectAll();
            }
        }

        private void weightTextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            var tBox = (TextBox)sender;
            // Marking the event handled and selecting all means focusing the box by keyboard
            // highlights its whole value.
            e.Handled = true;
            tBox.Focus();
            tBox.SelectAll();
        }

        private void weightTextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var tBox = (TextBox)sender;
            // A mouse click would otherwise put the caret at the click point. Selecting all here
            // keeps the same select-all behaviour as keyboard focus.
            e.Handled = true;

            tBox.Focus();
            tBox.SelectAll();
        }

        private void weightTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tBox = (TextBox)sender;
            // Leaving the box commits the value in the same way as pressing Enter.
            UpdateControlBindingSource(tBox);
        }


        /// <summary>
        /// A click on the preview moves the selected point there; the preview is drawn at the
        /// image's pixel size, so the position on it is the point's position on the image.
        /// </summary>
        private void previewImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IImageHandler imageHandler = ViewModel.ImageView;
            // The position is taken relative to the clicked element rather than the window.
            imageHandler.Clicked(e.GetPosition((IInputElement)sender));
        }

        private void UpdateControlBindingSource(TextBox tBox)
        {
            DependencyProperty property = TextBox.TextProperty;
            BindingExpression expression = BindingOperations.GetBindingExpression(tBox, property);
            // A box with no binding on Text is left alone.
            if (expression != null) expression.UpdateSource();
        }
    }
}
