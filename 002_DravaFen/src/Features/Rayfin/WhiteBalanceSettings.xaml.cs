/*
 * Code-behind for a white balance control that takes seven commands from its host: BUpCmd,
 * BDownCmd, GUpCmd, GDownCmd, RUpCmd, RDownCmd and ToggleModeCmd. Each one is a dependency
 * property, so the markup that uses the control can bind it. Each CLR property only wraps GetValue
 * and SetValue.
 */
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
        /// Registered with no metadata, so each command is null until it is bound. The name string
        /// must match the CLR property for XAML to find it.
        /// </summary>
        public static readonly DependencyProperty BUpCmdProperty =
            DependencyProperty.Register("BUpCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty BDownCmdProperty =
            DependencyProperty.Register("BDownCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty GUpCmdProperty =
            DependencyProperty.Register("GUpCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty GDownCmdProperty =
            DependencyProperty.Register("GDownCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty RUpCmdProperty =
            DependencyProperty.Register("RUpCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty RDownCmdProperty =
            DependencyProperty.Register("RDownCmd", typeof(ICommand), typeof(WhiteBalanceSettings));
        public static readonly DependencyProperty ToggleModeCmdProperty =
            DependencyProperty.Register("ToggleModeCmd", typeof(ICommand), typeof(WhiteBalanceSettings));

        /// <summary>
        /// The preset list, WBPresets, is named in WhiteBalanceSettings.xaml.
        /// </summary>
        public WhiteBalanceSettings()
        {
            // InitializeComponent builds the control from its markup, and the named parts exist
            // only after it runs.
            InitializeComponent();
        }

        public ICommand RUpCmd
        {
            // WPF bindings set the dependency property directly without calling this setter, so
            // logic added to a wrapper would not run for bound values.
            get => (ICommand)GetValue(RUpCmdProperty);
            set => SetValue(RUpCmdProperty, value);
        }

        public ICommand GUpCmd
        {
            get => (ICommand)GetValue(GUpCmdProperty);
            set => SetValue(GUpCmdProperty, value);
        }

        public ICommand ToggleModeCmd
        {
            get => (ICommand)GetValue(ToggleModeCmdProperty);
            set => SetValue(ToggleModeCmdProperty, value);
        }

        public ICommand BUpCmd
        {
            get => (ICommand)GetValue(BUpCmdProperty);
            set => SetValue(BUpCmdProperty, value);
        }

        public ICommand GDownCmd
        {
            get => (ICommand)GetValue(GDownCmdProperty);
            set => SetValue(GDownCmdProperty, value);
        }

        public ICommand RDownCmd
        {
            get => (ICommand)GetValue(RDownCmdProperty);
            set => SetValue(RDownCmdProperty, value);
        }

        public ICommand BDownCmd
        {
            get => (ICommand)GetValue(BDownCmdProperty);
            set => SetValue(BDownCmdProperty, value);
        }
    }
}
