/*
 * Holds one selectable feature of a package: the owning package id, its name, title, description,
 * size, and its current and requested FeatureState. It is built either from a package id alone or
 * from an XML element whose attributes supply every field. When built from the id alone, callers
 * fill the rest through the setters. The properties are plain pass-throughs to the fields with no
 * checks.
 */
using System;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SpinnakerInstaller.Model
{
    public class Feature
    {
        string parentPkgId;

        string name;

        string title;

        string description;

        uint size;

        FeatureState currentState;

        FeatureState requestedState;

        public string ParentPkgId
        {
            get
            {
                return this.parentPkgId;
            }
            set
            {
                this.parentPkgId = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public uint Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        public FeatureState CurrentState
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

        public FeatureState RequestedState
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
        /// Only the parent id is set; the strings stay null, the size zero and both states their
        /// zero-valued defaults.
        /// </summary>
        public Feature(string parentPkgId)
        {
            this.parentPkgId = parentPkgId;
        }

        /// <summary>
        /// A missing attribute makes Attribute return null, so reading .Value throws.
        /// Convert.ToUInt32 throws on a Size that is not a non-negative whole number fitting in 32
        /// bits. For example, Size="2048" gives 2048 and "-1" throws.
        /// </summary>
        public Feature(XElement element)
        {
            this.parentPkgId = element.Attribute("Package").Value;
            this.name = element.Attribute("Feature").Value;
            this.title = element.Attribute("Title").Value;
            this.description = element.Attribute("Description").Value;
            this.size = Convert.ToUInt32(element.Attribute("Size").Value);
            // A feature read from XML starts as Absent with an Unknown request until a caller
            // assigns its real states.
            this.currentState = FeatureState.Absent;
            this.requestedState = FeatureState.Unknown;
        }
    }
}
