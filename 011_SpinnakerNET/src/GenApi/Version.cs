/*
 * Holds a three-part version number in three 16-bit fields, set by the constructor or the public
 * setters, and formats it as dotted text.
 */
namespace SpinnakerNET.GenApi
{
    public class Version
    {
        private System.Int16 majorVal;
        private System.Int16 minorVal;
        private System.Int16 subMinorVal;

        public Version(System.Int16 major, System.Int16 minor, System.Int16 subMinor)
        {
            Major = major;
            Minor = minor;
            SubMinor = subMinor;
        }

        public System.Int16 Major
        {
            get { return majorVal; }
            set { majorVal = value; }
        }

        public System.Int16 Minor
        {
            get { return minorVal; }
            set { minorVal = value; }
        }

        public System.Int16 SubMinor
        {
            get { return subMinorVal; }
            set { subMinorVal = value; }
        } 

        public override string ToString()
        {
            string
                versionStr = null,
                majorStr = Major.ToString(),
                minorStr = Minor.ToString(),
                subMinorStr = SubMinor.ToString();

            // Joins the parts with dots and no zero padding, so major 1, minor 2 and sub-minor 10
            // give "1.2.10"; a negative part keeps its sign.
            versionStr = majorStr + "." + minorStr + "." + subMinorStr;

            return versionStr;
        }
    }
}
