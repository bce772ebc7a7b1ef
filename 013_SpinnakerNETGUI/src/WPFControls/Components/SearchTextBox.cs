using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SpinnakerNET.GUI.WPFControls.Components
{
    /// <summary>
    /// The text box the property grid's search words are typed into.
    /// </summary>
    public class SearchTextBox : TextBox
    {
    }

    /// <summary>
    /// Wrapped text in which each occurrence of SearchText is highlighted, ignoring case unless
    /// IsMatchCase is set.
    /// </summary>
    public class SearchableTextControl : ContentControl
    {
        private readonly TextBlock _block = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };
        private string _text = "";
        private string _searchText = "";
        private bool _isMatchCase;

        public SearchableTextControl()
        {
            Content = _block;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Update(); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value ?? ""; Update(); }
        }

        public bool IsMatchCase
        {
            get { return _isMatchCase; }
            set { _isMatchCase = value; Update(); }
        }

        private void Update()
        {
            _block.Inlines.Clear();
            StringComparison comparison = _isMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int start = 0;
            int match;
            while (_searchText.Length > 0 && (match = _text.IndexOf(_searchText, start, comparison)) >= 0)
            {
                _block.Inlines.Add(new Run(_text.Substring(start, match - start)));
                _block.Inlines.Add(new Run(_text.Substring(match, _searchText.Length)) { Background = Brushes.Yellow });
                start = match + _searchText.Length;
            }
            _block.Inlines.Add(new Run(_text.Substring(start)));
        }
    }
}
