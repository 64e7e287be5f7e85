/*
 * Reads the machine's network interfaces to list local IP and MAC addresses, find the MAC behind
 * an IP, and derive an IPv4 broadcast address. Every method enumerates the interfaces afresh on
 * each call, so results follow the current adapter state. The IP list and the single MAC lookup
 * cut any scope suffix from address text before comparing, so callers pass plain address text. The
 * two list methods empty the caller's list first and then refill it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PJLinkTEST4common
{
    /// <summary>
    /// ローカルIPアドレス関連の静的メソッド。
    /// </summary>
    public static class Cls_LocalIPAddress
    {
        /// <summary>
        /// 指定したIPAddressがListにあるかどうか返す
        /// </summary>
        public static bool selectIPAddress(string curIPA, ref List<string> listLocalIPA, ref int index)
        {
            // i counts every address added across all interfaces, so index is a position in the
            // flattened list, not within one interface.
            int i = 0;
            bool ret = false;

            listLocalIPA.Clear();

            // index stays -1 and the method returns false when curIPA matches no address; if the
            // same text appears twice, the later position wins.
            index = -1;
            foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                // 1. get NI up.
                if (n.OperationalStatus != OperationalStatus.Up)
                    continue;

                // 2. less PPP.
                if (n.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    continue;

                // Only down and tunnel interfaces are skipped before this point, so loopback
                // addresses also reach the list; text after '%' is cut before storing and
                // comparing, e.g. "fe80::1%12" becomes "fe80::1".
                IPInterfaceProperties ip = n.GetIPProperties();
                if (ip == null)
                    continue;

                // ipAdress
                foreach (UnicastIPAddressInformation unicast in ip.UnicastAddresses)
                {
                    // 有効IPアドレスの取り出し
                    string curip = unicast.Address.ToString().Split('%')[0];

                    //GUI用リスト格納
                    listLocalIPA.Add(curip);

                    // 4. 選択済みIP取り出し
                    if (curIPA == curip) 
                    {
                        index = i;
                        ret = true;
                    }
                    i++;
                }
            }
            return ret;
        }

        /// <summary>
        /// 稼働中のNICのMACアドレス一覧を返す
        /// </summary>
        public static void getLocalMacAddress(ref List<string> listMacAddress)
        {
            // The caller's list is emptied first, so it ends with one entry per up interface that
            // is not loopback, tunnel or PPP.
            listMacAddress.Clear();
            foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                // 1. get NI up.
                if (n.OperationalStatus != OperationalStatus.Up)
                    continue;

                // 2. less PPP.
                if (n.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                        n.NetworkInterfaceType == NetworkInterfaceType.Tunnel ||
                        n.NetworkInterfaceType == NetworkInterfaceType.Ppp)
                    continue;

                // 3. check NI
                string macAddress = n.GetPhysicalAddress().ToString();
                // The physical address text is split into six colon-separated pairs, e.g.
                // "001A2B3C4D5E" becomes "00:1A:2B:3C:4D:5E"; this needs at least twelve
                // characters.
                listMacAddress.Add(macAddress.Substring(0, 2) + ":" +
                    macAddress.Substring(2, 2) + ":" +
                    macAddress.Substring(4, 2) + ":" +
                    macAddress.Substring(6, 2) + ":" +
                    macAddress.Substring(8, 2) + ":" +
                    macAddress.Substring(10, 2));
            }
        }

        /// <summary>
        /// IPAddressと対になるMACAdressを返す
        /// </summary>
        /// <returns>Mat Address</returns>
        public static string getLocalMacAddress(string curIPA)
        {
            foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                // 1. get NI up.
                if (n.OperationalStatus != OperationalStatus.Up)
                    continue;

                // 2. less PPP.
                if (n.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                        n.NetworkInterfaceType == NetworkInterfaceType.Tunnel ||
                        n.NetworkInterfaceType == NetworkInterfaceType.Ppp)
                    continue;

                IPInterfaceProperties ip = n.GetIPProperties();
                if (ip == null)
                    continue;

                // ipAdress
                foreach (UnicastIPAddressInformation unicast in ip.UnicastAddresses)
                {
                    // 有効IPアドレスの取り出し
                    string curip = unicast.Address.ToString().Split('%')[0];

                    // 4. 見つかったもの
                    if (curIPA == curip)
                    {
                        // Returns on the first matching address, so only the first interface
                        // holding curIPA is used; formatting matches the list overload.
                        string macAddress = n.GetPhysicalAddress().ToString();
                        return macAddress.Substring(0, 2) + ":" +
                               macAddress.Substring(2, 2) + ":" +
                               macAddress.Substring(4, 2) + ":" +
                               macAddress.Substring(6, 2) + ":" +
                               macAddress.Substring(8, 2) + ":" +
                               macAddress.Substring(10, 2);
                    }
                }
            }
            // Placeholder text returned when no up, non-loopback, non-tunnel, non-PPP interface
            // holds curIPA.
            return "xx:xx:xx:xx:xx:xx";
        }

        /// <summary>
        /// 指定したIPアドレスのブロードキャストアドレスを返す
        /// </summary>
        public static IPAddress getLocalBroadcastAddress(string curIPA)
        {
            // IPAddress.Parse throws on text that is not an address, so curIPA must be valid;
            // unlike the other lookups, interfaces are not filtered by state or type here.
            IPAddress localip = IPAddress.Parse(curIPA);
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
                {
                    // check address family
                    if (info.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue;

                    // ローカルのIPV4のアドレスと一致してるかどうか。
                    if (!localip.Equals(info.Address))
                        continue;

                    byte[] ipAdressBytes = info.Address.GetAddressBytes();
                    byte[] subnetMaskBytes = info.IPv4Mask.GetAddressBytes();

                    // Address and mask are combined byte by byte below, so both must have the same
                    // length.
                    if (ipAdressBytes.Length != subnetMaskBytes.Length)
                        continue;

                    byte[] broadcastAddress = new byte[ipAdressBytes.Length];

                    for (int i = 0; i < broadcastAddress.Length; i++)
                    {
                        broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
                    }
                    return new IPAddress(broadcastAddress);
                }
            }
            // null means no IPv4 address on any interface equals curIPA.
            return null;
        }
    }
}
