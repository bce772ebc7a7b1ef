/*
 * Holds two tab-separated lists, values and attributes, split once at construction and handed out
 * as copies.
 */
using System;

namespace SpinnakerNET.GenApi
{
	public class Property
	{
        private string[] valueList, attrList;

        public Property(string values, string attributes)
        {
            char[] splitChar = null;
            splitChar = new char[1];
            splitChar[0] = '\t';

            // Split keeps empty entries, so "a", tab, tab, "b" gives three items with an empty
            // middle one, and an empty string gives one empty item. A null argument throws
            // NullReferenceException.
            this.valueList = values.Split(splitChar);
            this.attrList = attributes.Split(splitChar);
        }

        /// <summary>
        /// Both getters return a shallow copy, so callers can change the array they get without
        /// changing this object.
        /// </summary>
        public string[] Values
        {
            get
            {
                if (this.valueList == null)
                    return null;
                else
                    return (string[])this.valueList.Clone();
            }
        }

        public string[] Attributes
        {
            get
            {
                if (this.attrList == null)
                    return null;
                else
                    return (string[])this.attrList.Clone();
            }
        }
	}
}
