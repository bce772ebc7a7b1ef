// Stands in for the commercial WPF docking library the viewer was written against, which no
// registry serves. A plain stand-in with the members SpinView calls, not a re-implementation:
// the dock site holds the layout, knows its tool windows and raises the window events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// The docking area: its last child (the split container of the XAML) fills it, and tool
    /// windows docked to its bottom edge sit in a container before it.
    /// </summary>
    public class DockSite : DockPanel
    {
        public DockSite()
        {
            ToolWindows = new ObservableCollection<ToolWindow>();
            ToolWindows.CollectionChanged += OnToolWindowsChanged;
        }

        /// <summary>
        /// The tool windows of the dock site, open or closed.
        /// </summary>
        public ObservableCollection<ToolWindow> ToolWindows { get; }

        /// <summary>
        /// Raised when a docking window of the site is activated, by code or by picking its tab.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        /// <summary>
        /// Raised when a docking window of the site is closed.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> WindowClosed;

        /// <summary>
        /// The first tool window container of the XAML, where tool windows dock by default.
        /// </summary>
        internal ToolWindowContainer ToolWindowContainer { get; private set; }

        /// <summary>
        /// The host of the document windows.
        /// </summary>
        internal TabbedMdiHost DocumentHost { get; private set; }

        internal void RaiseWindowActivated(DockingWindow window)
        {
            WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
        }

        internal void RaiseWindowClosed(DockingWindow window)
        {
            WindowClosed?.Invoke(this, new DockingWindowEventArgs(window));
        }

        /// <summary>
        /// The container along the bottom edge, made on first use.
        /// </summary>
        internal ToolWindowContainer BottomContainer()
        {
            ToolWindowContainer container = Children.OfType<ToolWindowContainer>().FirstOrDefault(c => GetDock(c) == Dock.Bottom);
            if (container == null)
            {
                container = new ToolWindowContainer { Height = 200 };
                SetDock(container, Dock.Bottom);
                Children.Insert(0, container);
            }
            return container;
        }

        /// <summary>
        /// Finds the containers and registers the tool windows that the XAML declares.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            List<object> descendants = Descendants(this).ToList();
            ToolWindowContainer = descendants.OfType<ToolWindowContainer>().FirstOrDefault();
            DocumentHost = descendants.OfType<TabbedMdiHost>().FirstOrDefault();
            foreach (ToolWindow window in descendants.OfType<ToolWindow>())
            {
                ToolWindows.Add(window);
            }
            base.OnInitialized(e);
        }

        private static IEnumerable<object> Descendants(DependencyObject node)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(node))
            {
                yield return child;
                if (child is DependencyObject element)
                {
                    foreach (object descendant in Descendants(element))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        private void OnToolWindowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ToolWindow window in e.OldItems)
                {
                    window.DockSite = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (ToolWindow window in e.NewItems)
                {
                    window.DockSite = this;
                }
            }
        }
    }

    /// <summary>
    /// The window that an event of the dock site is about.
    /// </summary>
    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; }
    }
}
