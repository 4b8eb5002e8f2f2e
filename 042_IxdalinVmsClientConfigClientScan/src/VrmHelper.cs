namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public static class VrmHelper
    {
        public static string GetVrmConnectionString(string protocol, string vrmIpAddress, string userName, string password)
        {
            if (string.IsNullOrEmpty(protocol))
            {
                return userName + ":" + password + "@" + vrmIpAddress;
            }

            return protocol + "://" + userName + ":" + password + "@" + vrmIpAddress;
        }
    }
}
