using System;

namespace SpinnakerNET.GUI
{
    internal static class UtilityClass
    {
        /// <summary>
        /// Convert long type value to IP string.
        /// </summary>
        /// <param name="longIP">Long type value.</param>
        /// <returns>IP string.</returns>
        public static string LongToIP(long longIP)
        {
            string strIP = string.Empty;
            for (int i = 0; i < 4; ++i)
            {
                int value = (int)(longIP / Math.Pow(256, 3 - i));
                longIP = longIP - (long)(value * Math.Pow(256, 3 - i));
                if (i == 0)
                    strIP = value.ToString();
                else
                    strIP = strIP + "." + value;
            }
            return strIP;
        }

        /// <summary>
        /// Convert IP string to long type value.
        /// </summary>
        /// <param name="ip">IP string.</param>
        /// <returns>long type value.</returns>
        public static long IP2Long(string ip)
        {
            double num = 0;
            // Null or empty input returns 0. A non-numeric field makes int.Parse throw.
            if (!string.IsNullOrEmpty(ip))
            {
                string[] ipArray = ip.Split('.');
                for (int i = ipArray.Length - 1; i >= 0; i--)
                {
                    // Field i is weighted by 256^(3-i), so the first field is the most
                    // significant. Each field is taken modulo 256, so a field of 257 counts as 1.
                    num += ((int.Parse(ipArray[i]) % 256) * Math.Pow(256, (3 - i)));
                }
            }
            return (long)num;
        }

        /// <summary>
        /// MAC address order need reverse.
        /// </summary>
        /// <param name="macHex">long type Value.</param>
        /// <returns>MAC address.</returns>
        public static string LongToMacAddressString(long macHex)
        {
            // On a little-endian machine GetBytes puts the low byte first. The reverse gives the
            // most significant byte first, as a MAC address is written.
            byte[] bytes = BitConverter.GetBytes(macHex);
            Array.Reverse(bytes);
            // All eight bytes of the long are formatted with ":" between them. For example,
            // 0x0012345678AB gives "00:00:00:12:34:56:78:AB".
            string mac = BitConverter.ToString(bytes).Replace("-", ":");
            // "00:00:" is 6 characters, so Substring(6) drops the two unused high bytes and
            // leaves six MAC bytes.
            if (mac.StartsWith("00:00:"))
            {
                mac = mac.Substring(6);
            }
            return mac;
        }

        /// <summary>
        /// Remove the separators from a MAC address.
        /// </summary>
        /// <param name="macaddress">MAC address.</param>
        /// <returns>MAC address digits without separators.</returns>
        public static string MacAddressToLongString(string macaddress)
        {
            // Removes every colon, so both ":" and "::" separators disappear.
            string hex = macaddress.Replace(":", "");
            return hex;
        }

        /// <summary>
        /// Convert long type value to binary string.
        /// </summary>
        /// <param name="input">long type value.</param>
        /// <returns>binary string.</returns>
        public static string IntegerToBinaryString(long input)
        {
            return Convert.ToString(input, 2);
        }

        /// <summary>
        /// Convert binary string to integer type string.
        /// </summary>
        /// <param name="input">binary string.</param>
        /// <returns>integer type string.</returns>
        public static string BinaryToIntegerString(string input)
        {
            // More than 32 binary digits throws OverflowException. Exactly 32 digits with a
            // leading 1 gives a negative number.
            return Convert.ToInt32(input, 2).ToString();
        }

        /// <summary>
        /// Convert long type value to IP string.
        /// </summary>
        /// <param name="longIP">Long type value.</param>
        /// <returns>IP string.</returns>
        public static string LongToIPV4String(long longIP)
        {
            string strIP = string.Empty;
            for (int i = 0; i < 4; ++i)
            {
                // Same octet arithmetic as LongToIP.
                int value = (int)(longIP / Math.Pow(256, 3 - i));
                longIP = longIP - (long)(value * Math.Pow(256, 3 - i));
                if (i == 0)
                    strIP = value.ToString();
                else
                    strIP = strIP + "." + value;
            }
            return strIP;
        }

        /// <summary>
        /// Convert IP string to long type value.
        /// </summary>
        /// <param name="ip">IP string.</param>
        /// <returns>long type value.</returns>
        public static string IPV4ToLongString(string ip)
        {
            double num = 0;
            if (!string.IsNullOrEmpty(ip))
            {
                string[] ipArray = ip.Split('.');
                for (int i = ipArray.Length - 1; i >= 0; i--)
                {
                    // Same weighting as IP2Long, but the result is returned as decimal text.
                    num += ((int.Parse(ipArray[i]) % 256) * Math.Pow(256, (3 - i)));
                }
            }
            return ((long)num).ToString();
        }
    }
}
