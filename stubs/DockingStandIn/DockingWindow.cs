// Stands in for the commercial WPF docking library the viewer was written against, which no
// registry serves. A plain stand-in with the members SpinView calls, not a re-implementation:
// a docking window is a tab of a container; it is open while a container holds it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A window of the dock site, shown as a tab of the container it is docked in.
    /// </summary>
    public abstract class DockingWindow : TabItem
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(DockingWindow), new PropertyMetadata(null, (d, e) => d.CoerceValue(HeaderProperty)));

        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register(
            nameof(CanClose), typeof(bool), typeof(DockingWindow), new PropertyMetadata(true));

        private static readonly DataTemplate TabHeaderTemplate = CreateTabHeaderTemplate();

        /// <summary>
        /// The container the window was last docked in, where Dock() puts it back.
        /// </summary>
        private ItemsControl _lastDocked;

        static DockingWindow()
        {
            // A window without a header of its own shows its title on its tab.
            HeaderProperty.OverrideMetadata(typeof(DockingWindow), new FrameworkPropertyMetadata(null, null, (d, value) => value ?? ((DockingWindow)d).Title));
        }

        protected DockingWindow()
        {
            HeaderTemplate = TabHeaderTemplate;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Whether the window may be closed; its tab shows a close button while it may.
        /// </summary>
        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        public bool IsOpen
        {
            get { return Container != null; }
        }

        internal DockSite DockSite { get; set; }

        /// <summary>
        /// The container holding the window: one of the dock site or of a floating window.
        /// </summary>
        internal ItemsControl Container
        {
            get { return Parent as ItemsControl; }
        }

        /// <summary>
        /// Where the window docks when it is not open: where it was last docked, else the dock
        /// site's container for its kind.
        /// </summary>
        internal ItemsControl ReturnContainer
        {
            get { return _lastDocked ?? DefaultContainer; }
        }

        internal abstract ItemsControl DefaultContainer { get; }

        /// <summary>
        /// Opens the window if it is closed, brings its tab to the front and raises WindowActivated.
        /// </summary>
        public void Activate()
        {
            if (!IsOpen)
            {
                Dock();
            }
            if (IsSelected)
            {
                DockSite?.RaiseWindowActivated(this);
            }
            else
            {
                IsSelected = true;
            }
            (Container?.Parent as FloatingWindow)?.Activate();
        }

        /// <summary>
        /// Closes the window, if it is open and may close, and raises WindowClosed.
        /// </summary>
        public void Close()
        {
            if (CanClose)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Closes the window and takes it off its dock site for good; releaseContent also drops
        /// its content.
        /// </summary>
        public void Destroy(bool releaseContent = false)
        {
            CloseWindow();
            DockSite?.ToolWindows.Remove(this as ToolWindow);
            DockSite = null;
            if (releaseContent)
            {
                Content = null;
            }
        }

        /// <summary>
        /// Docks the window back where it was last docked.
        /// </summary>
        public void Dock()
        {
            MoveTo(ReturnContainer);
        }

        /// <summary>
        /// A tab that is picked, by the user or by code, activates its window.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            DockSite?.RaiseWindowActivated(this);
        }

        /// <summary>
        /// Closes the window whether or not it may close, as a loaded layout does.
        /// </summary>
        internal void CloseWindow()
        {
            if (IsOpen)
            {
                Leave();
                DockSite?.RaiseWindowClosed(this);
            }
        }

        internal void MoveTo(ItemsControl container)
        {
            if (Container != container)
            {
                Leave();
                container.Items.Add(this);
            }
        }

        internal void Leave()
        {
            ItemsControl container = Container;
            if (container == null)
            {
                return;
            }
            container.Items.Remove(this);
            if (container.Parent is FloatingWindow floating)
            {
                floating.CloseIfEmpty();
            }
            else
            {
                _lastDocked = container;
            }
        }

        /// <summary>
        /// The tab shows the header and, while the window may close, a button that closes it.
        /// </summary>
        private static DataTemplate CreateTabHeaderTemplate()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetBinding(ContentPresenter.ContentProperty, new Binding());
            panel.AppendChild(header);
            FrameworkElementFactory closeButton = new FrameworkElementFactory(typeof(Button));
            closeButton.SetValue(ContentControl.ContentProperty, "x");
            closeButton.SetValue(FrameworkElement.MarginProperty, new Thickness(6, 0, 0, 0));
            closeButton.SetBinding(VisibilityProperty, new Binding(nameof(CanClose))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DockingWindow), 1),
                Converter = new BooleanToVisibilityConverter()
            });
            closeButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnCloseButtonClick));
            panel.AppendChild(closeButton);
            return new DataTemplate { VisualTree = panel };
        }

        private static void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            for (DependencyObject element = (DependencyObject)sender; element != null; element = VisualTreeHelper.GetParent(element))
            {
                if (element is DockingWindow window)
                {
                    window.Close();
                    break;
                }
            }
            e.Handled = true;
        }
    }

    /// <summary>
    /// A pane beside the documents, such as the device list, the features or the log.
    /// </summary>
    public class ToolWindow : DockingWindow
    {
        public ToolWindow()
        {
        }

        public ToolWindow(bool canClose)
        {
            CanClose = canClose;
        }

        /// <summary>
        /// The background of the window's tab.
        /// </summary>
        public Brush TabBackground
        {
            get { return Background; }
            set { Background = value; }
        }

        internal override ItemsControl DefaultContainer
        {
            get { return DockSite.ToolWindowContainer; }
        }

        /// <summary>
        /// Docks the window as a tab beside the target window (Direction.Content), or along the
        /// bottom edge of the dock site (Direction.Bottom).
        /// </summary>
        public void Dock(FrameworkElement target, Direction direction)
        {
            if (direction == Direction.Bottom)
            {
                MoveTo(DockSite.BottomContainer());
            }
            else if (target is DockingWindow window)
            {
                MoveTo(window.Container ?? window.ReturnContainer);
            }
            else
            {
                MoveTo(DefaultContainer);
            }
        }

        /// <summary>
        /// Opens the window floating, in a window of its own.
        /// </summary>
        public void Float()
        {
            Float(new Size(400, 300));
        }

        public void Float(Size size)
        {
            if (!(Container?.Parent is FloatingWindow))
            {
                Leave();
                new FloatingWindow(this, size);
            }
        }

        /// <summary>
        /// Makes the window the first tab of its container.
        /// </summary>
        public void MoveToFirst()
        {
            ItemsControl container = Container;
            if (container != null && container.Items.IndexOf(this) > 0)
            {
                bool selected = IsSelected;
                container.Items.Remove(this);
                container.Items.Insert(0, this);
                IsSelected = selected;
            }
        }
    }

    /// <summary>
    /// A document of the workspace: a camera's stream.
    /// </summary>
    public class DocumentWindow : DockingWindow
    {
        /// <param name="image">The tab's icon; the stand-in's tabs show none.</param>
        public DocumentWindow(DockSite dockSite, string name, string title, ImageSource image, object content)
        {
            DockSite = dockSite;
            Name = name;
            Title = title;
            Content = content;
        }

        internal override ItemsControl DefaultContainer
        {
            get { return DockSite.DocumentHost; }
        }
    }
}
