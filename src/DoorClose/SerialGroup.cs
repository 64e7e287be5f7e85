using System;
using System.Collections.Generic;
using System.IO.Ports;
using UnityEngine;

namespace DoorClose
{
    // The site's serial control devices: each gets its STOP command at operation start and its LEAD command at the end.
    // The devices are kept with the site data (DataManager.serialDevices), which hands them on at start.
    public class SerialGroup : MonoBehaviour
    {
        [Serializable]
        public class SerialDevice
        {
            public string portName = "";
            public int baudRate = 9600;
            public string stopCommand = "";
            public string leadCommand = "";
        }

        public static SerialGroup Instance;

        public List<SerialDevice> devices = new List<SerialDevice>();

        void Awake()
        {
            Instance = this;
        }

        public void OnSTOP_SerialDevices(bool b, string s)
        {
            foreach (var d in devices) Write(d, d.stopCommand);
        }

        public void OnLead_SerialDevices(bool b, string s)
        {
            foreach (var d in devices) Write(d, d.leadCommand);
        }

        void Write(SerialDevice d, string command)
        {
            try
            {
                using (var port = new SerialPort(d.portName, d.baudRate))
                {
                    port.Open();
                    port.Write(command);
                }
                Debug.Log("[SerialGroup] " + d.portName + " <- " + command);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[SerialGroup] " + d.portName + ": " + e.Message);
            }
        }
    }
}
