using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinFile : UserControl
    {
        /// <summary>
        /// Registered default is false; the CLR property below stores its own field and does not
        /// read or write this dependency property, so a binding and code can disagree.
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

        public bool CanChangeRecord { get; set; }
    }
}
