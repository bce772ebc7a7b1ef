// Stands in for the commercial WPF docking library the viewer was written against, which no
// registry serves. A plain stand-in with the members SpinView calls, not a re-implementation:
// the containers that hold docking windows as tabs, the split between them, and floating windows.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Where a tool window docks relative to its target.
    /// </summary>
    public enum Direction
    {
        /// <summary>As a tab in the target's container.</summary>
        Content,

        /// <summary>Along the bottom edge of the dock site.</summary>
        Bottom
    }

    /// <summary>
    /// Holds tool windows as tabs; it is collapsed while it holds none.
    /// </summary>
    public class ToolWindowContainer : TabControl
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            Visibility = Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Holds document windows as tabs.
    /// </summary>
    public class TabbedMdiHost : TabControl
    {
    }

    /// <summary>
    /// The documents' area of the dock site.
    /// </summary>
    public class Workspace : ContentControl
    {
    }

    /// <summary>
    /// Lays its children side by side (Horizontal) or one above another (Vertical), each
    /// taking its share of the length; collapsed children take none.
    /// </summary>
    public class SplitContainer : Panel
    {
        private double[] _ratios = new double[0];

        public Orientation Orientation { get; set; }

        /// <summary>
        /// Shares the length among the children in the given ratios; a child past them gets 1.
        /// </summary>
        public void ResizeSlots(params double[] ratios)
        {
            _ratios = ratios;
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desired = new Size();
            foreach (KeyValuePair<UIElement, Rect> slot in Slots(availableSize))
            {
                slot.Key.Measure(slot.Value.Size);
                Size size = slot.Key.DesiredSize;
                desired = Orientation == Orientation.Horizontal
                    ? new Size(desired.Width + size.Width, Math.Max(desired.Height, size.Height))
                    : new Size(Math.Max(desired.Width, size.Width), desired.Height + size.Height);
            }
            return desired;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (KeyValuePair<UIElement, Rect> slot in Slots(finalSize))
            {
                slot.Key.Arrange(slot.Value);
            }
            return finalSize;
        }

        private List<KeyValuePair<UIElement, Rect>> Slots(Size size)
        {
            List<KeyValuePair<UIElement, double>> shares = InternalChildren.Cast<UIElement>()
                .Select((child, index) => new KeyValuePair<UIElement, double>(child, index < _ratios.Length ? _ratios[index] : 1))
                .Where(share => share.Key.Visibility != Visibility.Collapsed)
                .ToList();
            double total = shares.Sum(share => share.Value);
            double offset = 0;
            List<KeyValuePair<UIElement, Rect>> slots = new List<KeyValuePair<UIElement, Rect>>();
            foreach (KeyValuePair<UIElement, double> share in shares)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    double width = size.Width * share.Value / total;
                    slots.Add(new KeyValuePair<UIElement, Rect>(share.Key, new Rect(offset, 0, width, size.Height)));
                    offset += width;
                }
                else
                {
                    double height = size.Height * share.Value / total;
                    slots.Add(new KeyValuePair<UIElement, Rect>(share.Key, new Rect(0, offset, size.Width, height)));
                    offset += height;
                }
            }
            return slots;
        }
    }

    /// <summary>
    /// The window a floated tool window sits in, as a tab of its own container. Closing it
    /// closes the windows in it; it closes itself once the last one has left.
    /// </summary>
    internal class FloatingWindow : Window
    {
        private readonly ToolWindowContainer _container = new ToolWindowContainer();
        private bool _closed;

        internal FloatingWindow(DockingWindow window, Size size)
        {
            Title = window.Title;
            Width = size.Width;
            Height = size.Height;
            WindowStyle = WindowStyle.ToolWindow;
            Owner = GetWindow(window.DockSite);
            Content = _container;
            _container.Items.Add(window);
            Show();
        }

        internal void CloseIfEmpty()
        {
            if (!_closed && _container.Items.Count == 0)
            {
                Close();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = _container.Items.OfType<DockingWindow>().Any(window => !window.CanClose);
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            _closed = true;
            foreach (DockingWindow window in _container.Items.OfType<DockingWindow>().ToList())
            {
                window.Close();
            }
            base.OnClosed(e);
        }
    }
}
