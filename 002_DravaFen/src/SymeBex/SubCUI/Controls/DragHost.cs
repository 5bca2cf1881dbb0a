/*
 * Places a ContentPresenter for each SnapItem on a canvas at the item's X and Y, and lets the user
 * drag the views with the left mouse button. A press inside a view picks it and captures the
 * mouse. Moves then place the view so the grabbed point stays under the pointer. Release rounds
 * the place to the nearest multiple of SnapSize, not below zero, and stores it back into the item.
 * The dragged view and the grab offset are the state these three handlers share, and setting
 * ItemsSource or ItemTemplate rebuilds every view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// The surface of the grid view on which the snap items are dragged. Each item shows its content
    /// through the item template at its place; an item dropped after a drag snaps to the nearest step
    /// of SnapSize, and its place is written back to it.
    /// </summary>
    public class DragHost : Canvas
    {
        /// <summary>
        /// The sequence is read only when the property is assigned, so items added to it later show
        /// only after a new assignment.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable<SnapItem>), typeof(DragHost),
            new PropertyMetadata(null, (d, e) => ((DragHost)d).ShowItems()));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(nameof(ItemTemplate), typeof(DataTemplate), typeof(DragHost),
            new PropertyMetadata(null, (d, e) => ((DragHost)d).ShowItems()));

        public static readonly DependencyProperty SnapSizeProperty = DependencyProperty.Register(nameof(SnapSize), typeof(double), typeof(DragHost), new PropertyMetadata(10d));

        /// <summary>
        /// Null whenever no drag is in progress; the move and release handlers do nothing then.
        /// </summary>
        private FrameworkElement dragged;
        private Point grabbedAt;

        public IEnumerable<SnapItem> ItemsSource
        {
            get => (IEnumerable<SnapItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public double SnapSize
        {
            get => (double)GetValue(SnapSizeProperty);
            set => SetValue(SnapSizeProperty, value);
        }

        private void ShowItems()
        {
            Children.Clear();
            // A null ItemsSource leaves the canvas empty.
            foreach (SnapItem item in ItemsSource ?? [])
            {
                // Tag keeps the SnapItem so the release handler can write the snapped place back
                // to it.
                var view = new ContentPresenter { Content = item.Content, ContentTemplate = ItemTemplate, Width = item.Width, Height = item.Height, Tag = item };
                SetLeft(view, item.X);
                SetTop(view, item.Y);
                Children.Add(view);
            }
        }

        /// <summary>
        /// The preview (tunnelling) event reaches the host before the item's own content can handle
        /// the click.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            foreach (FrameworkElement view in Children)
            {
                // The press may land on an element inside the template, so ancestry counts as a
                // hit.
                if (view == e.OriginalSource || (e.OriginalSource is DependencyObject source && view.IsAncestorOf(source)))
                {
                    dragged = view;
                    grabbedAt = e.GetPosition(view);
                    // Capture keeps move and release events coming to the host while the pointer
                    // is outside it.
                    CaptureMouse();
                    return;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragged != null)
            {
                Point at = e.GetPosition(this);
                // Subtracting the grab offset keeps the view from jumping so that its corner sits
                // under the pointer.
                SetLeft(dragged, at.X - grabbedAt.X);
                SetTop(dragged, at.Y - grabbedAt.Y);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (dragged == null)
            {
                return;
            }
            var item = (SnapItem)dragged.Tag;
            item.X = Snap(GetLeft(dragged));
            item.Y = Snap(GetTop(dragged));
            SetLeft(dragged, item.X);
            SetTop(dragged, item.Y);
            dragged = null;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// With SnapSize 10, 23 gives 20 and 27 gives 30; 25 gives 20 because Math.Round rounds
        /// halves to even; -4 rounds to 0 and is then held at 0.
        /// </summary>
        private double Snap(double value) => Math.Max(0, Math.Round(value / SnapSize) * SnapSize);
    }
}
