using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace SymeBex.FenreRia.Controls
{
    /// <summary>
    /// A borderless window that shows a channel's preview full screen; Escape closes it.
    /// </summary>
    public partial class OutputWindow : Window
    {
        public OutputWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised once the user has closed the window.
        /// </summary>
        public event EventHandler UserClosed;

        /// <summary>
        /// The device name of the screen the window is on, as MoveToScreen takes it.
        /// </summary>
        public string MyScreen => System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).DeviceName;

        /// <summary>
        /// Moves the window onto the screen with that device name and fills it; an unknown name
        /// leaves the window where it is.
        /// </summary>
        public void MoveToScreen(string screenName)
        {
            var screen = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => s.DeviceName == screenName);
            if (screen == null)
            {
                return;
            }

            // Screen bounds are in device pixels, the window's position in device-independent units.
            var corner = new Point(screen.Bounds.Left, screen.Bounds.Top);
            var fromDevice = PresentationSource.FromVisual(this)?.CompositionTarget.TransformFromDevice;
            corner = fromDevice?.Transform(corner) ?? corner;
            WindowState = WindowState.Normal;
            Left = corner.X;
            Top = corner.Y;
            WindowState = WindowState.Maximized;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            UserClosed?.Invoke(this, EventArgs.Empty);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
