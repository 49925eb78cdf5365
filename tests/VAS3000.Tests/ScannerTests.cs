/*
 * Tests that GetBroadcastAddress sets all host bits the mask leaves free.
 */
using System.Net;
using VAS3000.Scanner;
using Xunit;

namespace VAS3000.Tests
{
    public class ScannerTests
    {
        [Fact]
        public void ScanTargetIsTheBroadcastAddressOfTheSubnet()
        {
            var ip = IPAddress.Parse("127.1.2.3");
            var mask = IPAddress.Parse("255.255.252.0");
            // Mask 252 frees two bits, so third octet 2 becomes 3.
            Assert.Equal(IPAddress.Parse("127.1.3.255"), ip.GetBroadcastAddress(mask));
        }
    }
}
