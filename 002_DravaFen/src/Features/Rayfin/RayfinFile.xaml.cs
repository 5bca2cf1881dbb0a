/*
 * Code-behind for the file template control; it adds only a CanChangeRecord dependency property
 * that XAML can bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinFile : UserControl
    {
        /// <summary>
        /// Registered default is false: the recording templates can't be changed unless it is set.
        /// </summary>
        public static readonly DependencyProperty CanChangeRecordProperty =
                            DependencyProperty.Register("CanChangeRecord",
                                                         typeof(bool),
                                                         typeof(RayfinFile),
                                                         new FrameworkPropertyMetadata(false));
        public RayfinFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over CanChangeRecordProperty; WPF bindings set the dependency property
        /// directly, not through this wrapper.
        /// </summary>
        public bool CanChangeRecord
        {
            get => (bool)GetValue(CanChangeRecordProperty);
            set => SetValue(CanChangeRecordProperty, value);
        }
    }
}
