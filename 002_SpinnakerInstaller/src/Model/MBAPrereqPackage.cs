/*
 * Holds a PackageId read from an XML element; a missing attribute makes construction throw.
 */
using System;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SpinnakerInstaller.Model
{
    public class MBAPrereqPackage
    {
        public string PackageId { get; set; }

        public MBAPrereqPackage(XElement element)
        {
            PackageId = element.Attribute("PackageId").Value;
        }
    }
}
