// Stands in for the commercial WPF docking library the viewer was written against, which no
// registry serves. A plain stand-in with the members SpinView calls, not a re-implementation:
// the layout is a small XML of the dock site's tool windows by name and whether each is open.
using System.Linq;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>
    /// Which windows a layout holds.
    /// </summary>
    public enum DockSiteSerializationBehavior
    {
        /// <summary>The tool windows; documents are left out.</summary>
        ToolWindowsOnly
    }

    /// <summary>
    /// Saves which tool windows of a dock site are open, and opens and closes them as a saved
    /// layout says.
    /// </summary>
    public class DockSiteLayoutSerializer
    {
        public DockSiteSerializationBehavior SerializationBehavior { get; set; }

        public string SaveToString(DockSite dockSite)
        {
            return new XElement("DockSiteLayout",
                dockSite.ToolWindows.Select(window => new XElement("ToolWindow",
                    new XAttribute("Name", window.Name),
                    new XAttribute("IsOpen", window.IsOpen)))).ToString();
        }

        /// <summary>
        /// Windows the layout names and the dock site lacks are skipped.
        /// </summary>
        public void LoadFromString(string layout, DockSite dockSite)
        {
            foreach (XElement element in XElement.Parse(layout).Elements("ToolWindow"))
            {
                ToolWindow window = dockSite.ToolWindows.FirstOrDefault(w => w.Name == (string)element.Attribute("Name"));
                if (window == null)
                {
                    continue;
                }
                if ((bool)element.Attribute("IsOpen"))
                {
                    window.Dock();
                }
                else
                {
                    window.CloseWindow();
                }
            }
        }
    }
}
