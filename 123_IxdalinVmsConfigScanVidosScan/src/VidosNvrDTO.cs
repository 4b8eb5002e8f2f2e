/*
 * Carries the address, credentials and encoder device data of one VIDOS NVR investigation from
 * VidosCreator to its callback, and back into CreateVidosNvrDataObject. The encoder list is copied
 * on construction and again on every read, so neither the source sequence nor a caller's list can
 * change it.
 */
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.Config.Scan.VidosScan {
    public class VidosNvrDTO {
        private readonly string networkAddress;
        private readonly string userName;
        private readonly string userPassword;
        private readonly List<IDeviceData> encoderDeviceDataList = new List<IDeviceData>();

        public VidosNvrDTO(string networkAddress,
            string userName,
            string userPassword,
            IEnumerable<IDeviceData> aencoderDeviceDataList) {
            this.networkAddress = networkAddress;
            this.userName = userName;
            this.userPassword = userPassword;
            // AddRange throws ArgumentNullException for a null sequence; the device data objects
            // themselves are shared, only the list is new.
            this.encoderDeviceDataList.AddRange(aencoderDeviceDataList);
        }

        public string NetworkAddress {
            get { return networkAddress; }
        }

        public string UserName {
            get { return userName; }
        }

        public string UserPassword {
            get { return userPassword; }
        }

        /// <summary>
        /// Each read builds a new list, so adding or removing items there leaves the DTO unchanged.
        /// </summary>
        public IList<IDeviceData> VidosNvrEncoderDeviceDataList {
            get {
                var list = new List<IDeviceData>();
                foreach (var encoder in encoderDeviceDataList) {
                    list.Add(encoder);
                }
                return list;
            }
        }

        /// <summary>
        /// Leaves out the password, and this string appears in VidosCreator's log lines. Example:
        /// encoders a and b give "addr/user/a;b".
        /// </summary>
        public override string ToString() {
            var encoderStr = string.Empty;
            foreach (var encoderDevicedatum in encoderDeviceDataList) {
                if (string.IsNullOrEmpty(encoderStr)) {
                    encoderStr = encoderDevicedatum.IpAddress;
                }
                else {
                    encoderStr += ";" + encoderDevicedatum.IpAddress;
                }
            }
            return string.Format("{0}/{1}/{2}", networkAddress, userName, encoderStr);
        }
    }
}
