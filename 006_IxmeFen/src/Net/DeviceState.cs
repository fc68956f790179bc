/*
 * Plain data holder for one device's connection settings (address, ports, credentials, ddnsname,
 * link and type codes, and a status) as public fields with no logic.
 */
namespace IxmeFen.Net
{
    public class DeviceState
    {
        public int status;
        public string ddnsname;
        public int deviceTypeId;
        public int factoryTypeId;
        public string ip;
        public int linkTypeId;
        public string password;
        public int port;
        public int rtmpPort;
        public string username;
        public int webPort;
    }
}
