/*
 * Keeps the button's tooltip set to the file of the latest frame grab from the PictureTakingVM in
 * its DataContext, and moves the event subscription whenever the context changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DravaFen.Features.Stills;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for InputButton.xaml
    /// </summary>
    public partial class InputButton : UserControl
    {
        private void InputButton_FrameGrabTaken(object sender, string file)
        {
            // Invoke runs the assignment on the control's own thread, whichever thread raises the
            // event.
            Dispatcher.Invoke(() => ToolTip = file);
        }

        public InputButton()
        {
            InitializeComponent();
        }

        private void InputButton_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the old view model stops a replaced one from still setting this tooltip;
            // contexts of any other type are ignored.
            if (e.OldValue is PictureTakingVM old) old.FramegrabTaken -= InputButton_FrameGrabTaken;
            if (e.NewValue is PictureTakingVM taker) taker.FramegrabTaken += InputButton_FrameGrabTaken;
        }
    }
}
