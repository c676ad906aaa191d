/*
 * Turns a server address and port into the host:port the client connects to, and tells whether
 * the address is IPv4 or IPv6 (an IPv6 address is bracketed). A host name is kept as it is.
 */
using System.Net;
using System.Net.Sockets;

public class IPV6Proxy
{
    public string GetIPType(string serverIp, int port, out string newServerIp, out AddressFamily family)
    {
        newServerIp = serverIp;
        family = AddressFamily.InterNetwork;
        IPAddress address;
        if (IPAddress.TryParse(serverIp, out address) && address.AddressFamily == AddressFamily.InterNetworkV6)
        {
            family = AddressFamily.InterNetworkV6;
            newServerIp = "[" + address + "]";
        }
        return newServerIp + ":" + port;
    }
}
