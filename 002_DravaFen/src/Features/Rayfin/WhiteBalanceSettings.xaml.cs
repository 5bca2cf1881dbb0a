using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for WhiteBalanceSettings.xaml
    /// </summary>
    public partial class WhiteBalanceSettings : UserControl
    {
        /// <summary>
        /// The dependency properties let the host bind each gain step command and the mode toggle,
        /// so the control holds no logic of its own.
        /// </summary>
        public static readonly DependencyProperty BUpCmdProperty;
        public static readonly DependencyProperty BDownCmdProperty;
        public static readonly DependencyProperty GUpCmdProperty;
        public static readonly DependencyProperty GDownCmdProperty;
        public static readonly DependencyProperty RUpCmdProperty;
        public static readonly DependencyProperty RDownCmdProperty;
        public static readonly DependencyProperty ToggleModeCmdProperty;

        /// <summary>
        /// The preset list, named so the code-behind can reach it.
        /// </summary>
        internal ComboBox WBPresets;

        public ICommand RUpCmd { get; set; }

        public ICommand GUpCmd { get; set; }

        public ICommand ToggleModeCmd { get; set; }

        public ICommand BUpCmd { get; set; }

        public ICommand GDownCmd { get; set; }

        public ICommand RDownCmd { get; set; }

        public ICommand BDownCmd { get; set; }
    }
}
