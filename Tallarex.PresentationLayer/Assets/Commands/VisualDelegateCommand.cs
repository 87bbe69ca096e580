/*
 * Adds display state for a button-like command: a label, three brushes and three images.
 * ForegroundBrush and Image are chosen from the cached enabled state and the mouse-over flag. The
 * enabled state is captured each time WPF calls CanExecute, and each setter notifies the derived
 * properties so bindings pick up the change. After executing, the hover state is cleared.
 */
using System;
using System.Windows.Media;

namespace Tallarex.PresentationLayer.Assets.Commands
{
    public class VisualDelegateCommand : DelegateCommand
    {
        private bool mouseOver;
        /// <summary>
        /// A change of hover state can change both derived properties, so all three names are
        /// notified.
        /// </summary>
        public bool MouseOver
        {
            get
            {
                return mouseOver;
            }
            set
            {
                mouseOver = value;
                OnPropertyChanged(() => MouseOver);
                OnPropertyChanged(() => ForegroundBrush);
                OnPropertyChanged(() => Image);
            }
        }

        private string label;
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
                OnPropertyChanged(() => Label);
            }
        }

        private Brush normalBrush;
        public Brush NormalBrush
        {
            get
            {
                return normalBrush;
            }
            set
            {
                normalBrush = value;
                OnPropertyChanged(() => NormalBrush);
                OnPropertyChanged(() => ForegroundBrush);
            }
        }

        private Brush hoverBrush;
        public Brush HoverBrush
        {
            get
            {
                return hoverBrush;
            }
            set
            {
                hoverBrush = value;
                OnPropertyChanged(() => HoverBrush);
                OnPropertyChanged(() => ForegroundBrush);
            }
        }

        private Brush disabledBrush;
        public Brush DisabledBrush
        {
            get
            {
                return disabledBrush;
            }
            set
            {
                disabledBrush = value;
                OnPropertyChanged(() => DisabledBrush);
                OnPropertyChanged(() => ForegroundBrush);
            }
        }

        private ImageSource normalImage;
        public ImageSource NormalImage
        {
            get
            {
                return normalImage;
            }
            set
            {
                normalImage = value;
                OnPropertyChanged(() => NormalImage);
                OnPropertyChanged(() => Image);
            }
        }

        private ImageSource hoverImage;
        public ImageSource HoverImage
        {
            get
            {
                return hoverImage;
            }
            set
            {
                hoverImage = value;
                OnPropertyChanged(() => HoverImage);
                OnPropertyChanged(() => Image);
            }
        }

        private ImageSource disabledImage;
        public ImageSource DisabledImage
        {
            get
            {
                return disabledImage;
            }
            set
            {
                disabledImage = value;
                OnPropertyChanged(() => DisabledImage);
                OnPropertyChanged(() => Image);
            }
        }

        /// <summary>
        /// Holds the result of the last CanExecute call. It starts false, so ForegroundBrush and
        /// Image return the disabled variants until CanExecute is first called.
        /// </summary>
        private bool canBeExecuted;
        /// <summary>
        /// Example: canBeExecuted true with MouseOver true gives HoverBrush; canBeExecuted false
        /// gives DisabledBrush whatever MouseOver is.
        /// </summary>
        public Brush ForegroundBrush
        {
            get
            {
                if (!canBeExecuted)
                    return DisabledBrush;
                return !mouseOver ? normalBrush : hoverBrush;
            }
        }

        /// <summary>
        /// Uses the same selection as ForegroundBrush. No image is set by default, so this returns
        /// null until images are assigned.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if (!canBeExecuted)
                    return DisabledImage;
                return !mouseOver ? NormalImage : HoverImage;
            }
        }

        public VisualDelegateCommand(Action execute, Func<bool> canExecute) : base(execute, canExecute)
        {
            setDefaults();
        }

        public VisualDelegateCommand(Action execute, Func<bool> canExecute, bool canBeDisabled) : base(execute, canExecute, canBeDisabled)
        {
            setDefaults();
        }

        public VisualDelegateCommand(Action execute) : base(execute)
        {
            setDefaults();
        }

        /// <summary>
        /// MouseOver is reset after the action returns, which drops the hover brush and image; if
        /// the action throws, MouseOver stays set.
        /// </summary>
        public override void Execute(object parameter)
        {
            base.Execute(parameter);
            MouseOver = false;
        }

        /// <summary>
        /// Notifications are raised only when the enabled state flips, for example from true to
        /// false, so repeated CanExecute queries do not re-notify bindings.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            var val = base.CanExecute(parameter);
            if (canBeExecuted != val)
            {
                canBeExecuted = val;
                OnPropertyChanged(() => ForegroundBrush);
                OnPropertyChanged(() => Image);
            }

            return val;
        }

        /// <summary>
        /// Each constructor calls this after the base constructor. It gives a white normal brush
        /// and fixed opaque hover and disabled brushes; images stay unset.
        /// </summary>
        private void setDefaults()
        {
            NormalBrush = new SolidColorBrush(Colors.White);
            HoverBrush = new SolidColorBrush(new Color { A = 255, R = 10, G = 131, B = 186 });
            DisabledBrush = new SolidColorBrush(new Color { A = 255, R = 104, G = 104, B = 106 });
        }
    }
}
