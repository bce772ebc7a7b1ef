using System;
using System.Linq;
using System.Text;

using System.Net;
using System.Net.Sockets;

namespace SpinnakerNET.GUI.WPFControls
{
    internal class IPConfiguration
    {
        #region Private fields

        private IPAddress m_ipAddress;
        private IPAddress m_netMask;
        private IPAddress m_gateway;

        #endregion

        public IPConfiguration()
        {
            byte[] addr = new byte[4];
            m_ipAddress = new IPAddress(addr);
            m_netMask = new IPAddress(addr);
            m_gateway = new IPAddress(addr);
        }

        /// <summary>
        /// Creates a new IP configuration object.
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="netMask">Network mask</param>
        /// <param name="gateway">Gateway</param>
        public IPConfiguration(IPAddress ipAddress, IPAddress netMask, IPAddress gateway)
        {
            m_ipAddress = ipAddress;
            m_netMask = netMask;
            m_gateway = gateway;
        }

        /// <summary>
        /// Creates a new IP configuration object.
        /// </summary>
        /// <param name="ipAddress">4 byte array of the IP address</param>
        /// <param name="netMask">4 byte array of the network mask</param>
        /// <param name="gateway">4 byte array of the gateway address</param>
        public IPConfiguration(byte[] ipAddress, byte[] netMask, byte[] gateway)
        {
            // Each array must be a length IPAddress accepts, or the constructor throws.
            m_ipAddress = new IPAddress(ipAddress);
            m_netMask = new IPAddress(netMask);
            m_gateway = new IPAddress(gateway);
        }

        /// <summary>
        /// IP address
        /// </summary>
        public IPAddress Address
        {
            set
            {
                m_ipAddress = value;
            }
            get
            {
                return m_ipAddress;
            }
        }

        /// <summary>
        /// Network mask
        /// </summary>
        public IPAddress NetMask
        {
            set
            {
                m_netMask = value;
            }
            get
            {
                return m_netMask;
            }
        }

        /// <summary>
        /// Gateway
        /// </summary>
        public IPAddress Gateway
        {
            set
            {
                m_gateway = value;
            }
            get
            {
                return m_gateway;
            }
        }
    }

    /// <summary>
    /// Checks are in two stages. The format checks collect every message. After that, the first
    /// failed rule sets errors and returns. errors is written only on failure.
    /// </summary>
    internal class IPAddressValidator
    {
        /// <summary>
        /// Attempts to validate a specified IP configuration
        /// </summary>
        /// <param name="ipAddress">IP address to validate</param>
        /// <param name="netMask">Mask to validate</param>
        /// <param name="gateway">Gateway to validate</param>
        /// <param name="errors">String enumerating errors</param>
        /// <returns> 
        /// Either the validated IP configuration or a 0.0.0.0 configuration if validation failed.
        /// </returns>
        public static IPConfiguration ValidateIPConfig(string ipAddress, string netMask, string gateway, ref string errors)
        {
            // Resultant address
            byte[] addr = new byte[4];
            IPAddress nullAddress = new IPAddress(addr);
            IPConfiguration ipCfg = new IPConfiguration();

            // Construct return string
            StringBuilder errorString = new StringBuilder();

            // Convert and validate IP address
            IPAddress convIP = new IPAddress(addr);
            if (ipAddress == null || ipAddress.Equals(nullAddress.ToString()))
            {
                errorString.Append("Invalid IP address entered. Please enter a valid IPv4 address.\n");
            }
            else
            {
                if (!IPAddress.TryParse(ipAddress, out convIP)
                    || convIP.AddressFamily != AddressFamily.InterNetwork)
                {
                    errorString.Append("Invalid IP address entered. Please enter a valid IPv4 address.\n");
                }
            }

            // Convert and validate the network mask
            IPAddress convNetMask = new IPAddress(addr);
            if (netMask == null)
            {
                errorString.Append("Invalid subnet mask entered. Please enter a valid subnet mask.\n");
            }
            else
            {
                if (!IPAddress.TryParse(netMask, out convNetMask)
                    || convNetMask.AddressFamily != AddressFamily.InterNetwork)
                {
                    errorString.Append("Invalid subnet mask entered. Please enter a valid IPv4 address for the subnet mask.\n");
                }
            }

            // Convert and validate default gateway address
            IPAddress convGatewayAddr = new IPAddress(addr);
            if (!IPAddress.TryParse(gateway, out convGatewayAddr)
                || convGatewayAddr.AddressFamily != AddressFamily.InterNetwork)
            {
                errorString.Append("Invalid default gateway IP address entered. Please enter a valid IPv4 address for the default gateway.\n");
            }

            // If error string is populated, return
            if (errorString.Length > 0)
            {
                errors = errorString.ToString();
                return ipCfg;
            }

            // Convert netmask into format that directly relates to binary values
            uint netMaskLong = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convNetMask.GetAddressBytes(), 0));

            uint Mask = 1;
            uint LeadingZerosToIP = 0;
            uint TotalBits = 32;
            while ((netMaskLong & Mask) == 0) // If bit is zero in Subnet mask
            {
                Mask = Mask << 1;
                ++LeadingZerosToIP;
                if (--TotalBits == 0)
                {
                    errors = "Invalid subnet mask entered. Missing network portion of mask.\n";
                    return ipCfg;
                }
            }

            uint LeadingOnes = 0;
            while ((netMaskLong & Mask) != 0)
            {
                Mask = Mask << 1;
                LeadingOnes++;
                if (--TotalBits == 0)
                    break;
            }

            if (LeadingZerosToIP == 0)
            {
                errors = "Invalid subnet mask entered. Host field missing in subnet mask.\n";
                return ipCfg;
            }

            if (LeadingOnes == 0)
            {
                errors = "Invalid subnet mask entered. Network field missing in subnet mask.\n";
                return ipCfg;
            }

            // A zero remaining above the ones means the network bits are not contiguous.
            if (TotalBits != 0)
            {
                errors = "Invalid subnet mask entered. Network field cannot contain zeros.\n";
                return ipCfg;
            }

            // Check that the host portion of the IP is not all zeros
            uint mask = (uint)~IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convNetMask.GetAddressBytes(), 0));
            uint ipMaskedHostPortion = mask & (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convIP.GetAddressBytes(), 0));
            if (ipMaskedHostPortion == 0)
            {
                errors = "Invalid IP address entered. Host portion cannot be zero.\n";
                return ipCfg;
            }

            // Check if IP has all ones for host ID
            if (ipMaskedHostPortion == mask)
            {
                errors = "Invalid IP address entered. Cannot use broadcast address for device.\n";
                return ipCfg;
            }

            if (gateway != null && !gateway.Equals(nullAddress.ToString()))
            {
                // Check default gateway is on same subnet
                uint ipMaskNetPortion = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convIP.GetAddressBytes(), 0)) & netMaskLong;
                uint gatewayMaskNetPortion = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convGatewayAddr.GetAddressBytes(), 0)) & netMaskLong;
                if (ipMaskNetPortion != gatewayMaskNetPortion)
                {
                    errors = "Invalid default gateway address entered. Specified gateway is on a different subnet.\n";
                    return ipCfg;
                }

                // Check that the host portion of the gateway is not all zeros
                uint gatewayMaskedHostPortion = mask & (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(convGatewayAddr.GetAddressBytes(), 0));
                if (gatewayMaskedHostPortion == 0)
                {
                    errors = "Invalid default gateway address entered. Host portion cannot be zero.\n";
                    return ipCfg;
                }

                // Check if gateway is all ones for host ID
                if (gatewayMaskedHostPortion == mask)
                {
                    errors = "Invalid default gateway address entered. Cannot use broadcast address for gateway.\n";
                    return ipCfg;
                }

                // Check if IP and gateway are not the same
                if (gatewayMaskedHostPortion == ipMaskedHostPortion)
                {
                    errors = "Invalid default gateway address entered. The default gateway address is the same as the IP address.\n";
                    return ipCfg;
                }
            }

            ipCfg = new IPConfiguration(convIP, convNetMask, convGatewayAddr);
            return ipCfg;
        }
    }
}
