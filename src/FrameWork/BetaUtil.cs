using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace FrameWork
{
    /// <summary>
    /// The reward code of this machine, shown once every FC game is won.
    /// </summary>
    public class BetaUtil
    {
        /// <summary>
        /// The first three entries are the network interface's address as three numbers of two
        /// bytes each; the fourth is a code derived from them.
        /// </summary>
        public static string[] generateCode()
        {
            byte[] mac = getMac();
            string[] code = new string[4];
            for (int i = 0; i < 3; i++)
            {
                code[i] = ((mac[2 * i] << 8) | mac[2 * i + 1]).ToString();
            }
            byte[] hash = MD5.HashData(Encoding.ASCII.GetBytes(code[0] + "-" + code[1] + "-" + code[2]));
            code[3] = System.Convert.ToHexString(hash, 0, 4);
            return code;
        }

        /// <summary>
        /// The address of the first running interface, by name, that has one of six bytes.
        /// </summary>
        private static byte[] getMac()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                .OrderBy(n => n.Name).FirstOrDefault();
            return nic == null ? new byte[6] : nic.GetPhysicalAddress().GetAddressBytes();
        }
    }
}
