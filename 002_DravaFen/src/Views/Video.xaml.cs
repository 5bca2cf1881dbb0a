/*
 * Loads the video control's XAML and exposes five bindable dependency properties: three button
 * margins and the ShowEnhancementButtons and ShowFullscreen flags. All five register with
 * AffectsRender and BindsTwoWayByDefault, so a binding on any of them writes back to its source
 * without declaring Mode=TwoWay. Only ShowEnhancementButtons has a change callback. On each change
 * it walks the VidType values above zero and calls SetupFilterAnimation, which shows or collapses
 * RippleCanvas to match the flag. The CLR wrappers only forward to GetValue and SetValue, and WPF
 * bindings set the dependency property directly, so logic placed in a wrapper setter would be
 * skipped by bindings.
 */
namespace DravaFen.Views {
    using System;
    using System.Linq;
    using Microsoft.AspNetCore.SignalR.Client;
    using SymeBex.DVR.Services;
    using SymeBex.FenreRia.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using DravaFen.Services;
    using SymeBex.FenreRia.Enum;
    using SoldeNia.WPF.Shared.Dispatch;
    using Microsoft.Extensions.DependencyInjection;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Interaction logic for Video.xaml
    /// </summary>
    public partial class Video : UserControl
    {
        public Video()
        {
            // Loads the XAML, which assigns RippleCanvas, the element SetupFilterAnimation
            // changes.
            InitializeComponent();
        }

        public static readonly DependencyProperty EnhancementButtonMarginProperty =
            DependencyProperty.Register(nameof(EnhancementButtonMargin), typeof(Thickness), typeof(Video),
                new FrameworkPropertyMetadata(default(Thickness),
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty OverallButtonMarginProperty =
            DependencyProperty.Register(nameof(OverallButtonMargin), typeof(Thickness), typeof(Video),
                new FrameworkPropertyMetadata(default(Thickness),
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty PopOutButtonMarginProperty =
            DependencyProperty.Register(nameof(PopOutButtonMargin), typeof(Thickness), typeof(Video),
                new FrameworkPropertyMetadata(default(Thickness),
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The callback ignores the change arguments and reads the new value back through the
        /// wrapper inside SetupFilterAnimation. If VidType has three values above zero, the canvas
        /// visibility is set three times to the same result. If it has none, RippleCanvas is left
        /// as it was.
        /// </summary>
        public static readonly DependencyProperty ShowEnhancementButtonsProperty =
            DependencyProperty.Register(nameof(ShowEnhancementButtons), typeof(bool), typeof(Video),
                new FrameworkPropertyMetadata(default(bool),
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (o, _) =>
                    {
                        switch (o) {
                            // The type pattern both filters and casts, so a change raised on any
                            // other object does nothing.
                            case Video video:
                                // The (int)type > 0 test leaves out zero and any negative values.
                                // The loop variable is passed along, but SetupFilterAnimation does
                                // not use it, so every call has the same effect.
                                Enum.GetValues(typeof(VidType))
                                    .Cast<VidType>()
                                    .Where(type => (int)type > 0)
                                    .ToList()
                                    .ForEach(type => video.SetupFilterAnimation(type));
                                break;
                        }
                    }));

        public static readonly DependencyProperty ShowFullscreenProperty =
            DependencyProperty.Register(nameof(ShowFullscreen), typeof(bool), typeof(Video),
                new FrameworkPropertyMetadata(default(bool),
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets <see cref="EnhancementButtonMargin"/>.
        /// </summary>
        public Thickness EnhancementButtonMargin {
            // The unboxing cast relies on the property being registered as Thickness with a
            // Thickness default.
            get { return (Thickness)this.GetValue(EnhancementButtonMarginProperty); }
            set { this.SetValue(EnhancementButtonMarginProperty, value); }
        }

        /// <summary>
        /// Gets or sets <see cref="ShowEnhancementButtons"/>.
        /// </summary>
        public bool ShowEnhancementButtons {
            get { return (bool)this.GetValue(ShowEnhancementButtonsProperty); }
            set { this.SetValue(ShowEnhancementButtonsProperty, value); }
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets <see cref="PopOutButtonMargin"/>.
        /// </summary>
        public Thickness PopOutButtonMargin {
            get { return (Thickness)this.GetValue(PopOutButtonMarginProperty); }
            set { this.SetValue(PopOutButtonMarginProperty, value); }
        }

        /// <summary>
        /// Gets or sets <see cref="OverallButtonMargin"/>.
        /// </summary>
        public Thickness OverallButtonMargin {
            get { return (Thickness)this.GetValue(OverallButtonMarginProperty); }
            set { this.SetValue(OverallButtonMarginProperty, value); }
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets <see cref="ShowFullscreen"/>.
        /// </summary>
        public bool ShowFullscreen {
            get { return (bool)this.GetValue(ShowFullscreenProperty); }
            set { this.SetValue(ShowFullscreenProperty, value); }
        }

        /// <summary>
        /// The ripples of the filter buttons show only while the buttons do.
        /// </summary>
        private void SetupFilterAnimation(VidType type)
        {
            // By the time the callback runs the new value is stored, so this read sees it. True
            // gives Visible; false gives Collapsed, which, unlike Hidden, also frees the canvas's
            // space in layout.
            RippleCanvas.Visibility = ShowEnhancementButtons ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
