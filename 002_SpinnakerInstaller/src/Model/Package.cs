/*
 * Describes one bundle package: its id, display name, installed size, current and requested
 * states, and the list of Feature objects that belong to it. A package is made either empty, with
 * only the feature list created, or from an XML element whose attributes fill the fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SpinnakerInstaller.Model
{
    public class Package
    {
        string id;

        /// <summary>
        /// Name, Descripton, Version and installedSize have no access modifier, so only this class
        /// can read or set them.
        /// </summary>
        string Name
        {
            get;
            set;
        }

        string Descripton
        {
            get;
            set;
        }

        Version Version
        {
            get;
            set;
        }

        uint installedSize
        {
            get;
            set;
        }

        PackageState currentState;

        RequestState requestedState;

        List<Feature> featureList;

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Get-only, but it returns the list instance itself, so callers add features to it
        /// directly; both constructors create it, so it is never null.
        /// </summary>
        public List<Feature> FeatureList
        {
            get
            {
                return this.featureList;
            }
        }

        public PackageState CurrentState
        {
            get
            {
                return this.currentState;
            }
            set
            {
                this.currentState = value;
            }
        }

        public RequestState RequestedState
        {
            get
            {
                return this.requestedState;
            }
            set
            {
                this.requestedState = value;
            }
        }

        /// <summary>
        /// Leaves the id null and both states at their zero-valued defaults.
        /// </summary>
        public Package()
        {
            featureList = new List<Feature>();
        }

        /// <summary>
        /// A missing attribute makes .Value throw, and InstalledSize must parse as an unsigned
        /// 32-bit number. The package starts Absent with no request made.
        /// </summary>
        public Package(XElement element)
        {
            this.id = element.Attribute("Package").Value;
            this.Name = element.Attribute("DisplayName").Value;
            this.installedSize = Convert.ToUInt32(element.Attribute("InstalledSize").Value);
            this.currentState = PackageState.Absent;
            this.requestedState = RequestState.None;
            this.featureList = new List<Feature>();
        }
    }
}
