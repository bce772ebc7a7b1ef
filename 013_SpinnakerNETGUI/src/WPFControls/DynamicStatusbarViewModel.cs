/*
 * Holds the state of one status bar entry for WPF binding and raises PropertyChanged so that bound
 * views refresh. An entry shows either a plain name and value pair or the name and content of a
 * LabelControl, and whichever source is set decides what Text returns. Setting Name or Value also
 * signals Text. When a label control is attached, its OnControlUpdated event signals Text again,
 * so the shown string follows the control. Disconnect detaches that handler and disconnects the
 * control.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace SpinnakerNET.GUI.WPFControls
{
    internal class DynamicStatusBarViewModel : INotifyPropertyChanged
    {
        private DynamicStatusBarItemTypes _type;
        private UINameSpace _namespace;
        private Visibility _visibility;
        /// <summary>
        /// Kept in step with TextVisibility, because the IsVisible setter writes both.
        /// </summary>
        private bool _isVisible;
        private String _tooltip;
        private LabelControl _labelControl;
#pragma warning disable 1591
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 1591
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));

            }
        }

#pragma warning disable 1591
        public UINameSpace UINamespace
        {
            set { _namespace = value; }
            get { return _namespace; }
        }

        private String _name = "";
        private String _value = "";
        public DynamicStatusBarViewModel()
        {
            _type = DynamicStatusBarItemTypes.undefined;
            _name = "";
        }


        /// <summary>
        /// Creates a new instance for a standard status bar item
        /// </summary>
        /// <param name="type">type for the item</param>
        /// <param name="text">property of the item</param>
        public DynamicStatusBarViewModel(DynamicStatusBarItemTypes type, String text)
        {
            _type = type;
            _name = text;
        }

        /// <summary>
        /// Creates a new instance for a genicam status bar item
        /// </summary>
        /// <param name="type">Type of the genicamControl</param>
        /// <param name="lblControl">GenApi control</param>
        public DynamicStatusBarViewModel(DynamicStatusBarItemTypes type, LabelControl lblControl)
        {
            _type = type;
            // Goes through the property setter so that the update handler gets subscribed. Name
            // and Value stay empty strings, because Text reads from the control instead.
            GeniCamLabelControl = lblControl;
        }

        public String ToolTip
        {
            set
            {
                _tooltip = value;
                NotifyPropertyChanged("ToolTip");
            }
            get
            {
                return _tooltip;
            }
        }

        public LabelControl GeniCamLabelControl
        {
            set {
                _labelControl = value;
                // A null control is stored without subscribing, and Text then falls back to name
                // and value.
                if (value != null)
                    _labelControl.OnControlUpdated += new LabelControl.ControlUpdated(labelControl_OnControlUpdated);
            }
            get 
            {
                return _labelControl;
            }
        }


        public String Value
        {
            set {
                _value = value;
                NotifyPropertyChanged("Value");
                // Text is computed from Name and Value, so bound views also need a Text
                // notification to redraw.
                NotifyPropertyChanged("Text");
            }
            get { return _value; }
        }

        public String Name
        {
            set {
                _name = value;
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Text");
            }
            get { return _name; }
        }

        public String Text
        {
            get { 
                // Example: Name "FPS" and Value "30" give "FPS: 30". Once a label control is
                // attached, name and value are ignored.
                if(_labelControl == null)
                    return _name + ": " + _value;
                return _labelControl.GetControlNameLabel() + ": " + _labelControl.ContentLabel;
            }
        }

        public DynamicStatusBarItemTypes ItemType
        {
            set
            {
                _type = value;
                NotifyPropertyChanged("ItemType");
            }
            get { return _type; }
        }

        public Visibility TextVisibility
        {
            set {
                _visibility = value;
                NotifyPropertyChanged("TextVisibility");
            }
            get { return _visibility; }
        }

        public bool IsVisible
        {
            set { 
                _isVisible = value;
                // True maps to Visible and false to Collapsed, so a hidden entry takes no layout
                // space. The TextVisibility setter raises its own notification before IsVisible is
                // raised.
                if (_isVisible)
                    TextVisibility = Visibility.Visible;
                else
                    TextVisibility = Visibility.Collapsed;
                NotifyPropertyChanged("IsVisible");
            }
            get { return _isVisible; }
        }

        /// <summary>
        /// unsubscribe events
        /// </summary>
        internal void Disconnect()
        {
            if (_labelControl != null)
            {
                // unsubscribe this instance to receive node events
                _labelControl.OnControlUpdated -= new LabelControl.ControlUpdated(labelControl_OnControlUpdated);
                _labelControl.Disconnect();
            }
        }
#pragma warning restore 1591
        private void labelControl_OnControlUpdated(GenApi.INode node)
        {
            // The node argument is not used, and any update of the control just refreshes Text.
            NotifyPropertyChanged("Text");
        }
    }
}
