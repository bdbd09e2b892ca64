/*
 * Finds a reachable endpoint from the configured socket list and exposes the resulting modem to
 * listeners. The constructor turns each "ip:port" entry of DefaultSockets into a SocketInfo. Start
 * runs one search, and on failure it invokes failedList. On success it creates the Modem the first
 * time or points the existing one at the new socket later, adds it once to modems and raises
 * updateList, all under a lock on modems.
 */
using System.Net.Sockets;
using System.IO.Ports;
using System.Threading;
using Mivatix.Slingshot.Properties;
using Mivatix.Slingshot.Configurator;
using Mivatix.Slingshot.UDPReceive;
using Mivatix.Slingshot.UDPReceive.Data;
using System.Collections.Generic;

namespace Mivatix.Slingshot
{
    public delegate void delegateUpdateModemList();
    public delegate void delegateFailedModemList();
    public delegate void delegateUpdateModem();

    public enum ModemType
    {
        RedLion,
        SierraWireless
    }

    public class Slingshot
    {
        public delegateUpdateModemList updateList;
        public delegateFailedModemList failedList;

        private List<SocketInfo> _socketList;
        private SocketInfo _socket;
        private Modem _modem;
        private FieldHubs _fieldHubs;


        public List<Modem> modems;

        public Slingshot()
        {
            modems = new List<Modem>();
            SetupDefaultSockets();
        }

        private void SetupDefaultSockets()
        {
            int id = 1;
            this._socketList = new List<SocketInfo>();
            foreach (var socket in Settings.Default.DefaultSockets)
            {
                // Each entry must contain a colon: without one, ipAndPort[1] throws
                // IndexOutOfRangeException. Ids count up from 1 in list order, so repeated entries
                // still get distinct ids, for example 1 through 18 for the eighteen defaults.
                var ipAndPort = socket.Split(':');
                this._socketList.Add(new SocketInfo(){ Ip = ipAndPort[0], Port = ipAndPort[1], Id = id++ });
            }
        }

        public void Start()
        {
                ModemWorkerFindConnectableSocket();
        }

        private SocketInfo FindSocket()
        {
            SocketFinder socketFinder = new SocketFinder();
            SocketInfo s = socketFinder.FindFirstConnectedSocket(this._socketList);

            // A failed search pauses one second before returning null, so a failing Start blocks
            // at least that long before failedList runs.
            if (s == null)
                Thread.Sleep(1000);

            return s;
        }

        private bool ModemWorkerFindConnectableSocket()
        {
            _socket = null;
            _socket = FindSocket();
            if (_socket == null)
            {
                this.failedList();
                return false;
            }
            lock (modems)
            {

                // One Modem instance is reused across searches; ModemInfo.ClearInformation and the
                // new FieldHubs happen only on the first successful search.
                if (_modem == null)
                {
                    ModemInfo.ClearInformation();               // Clear amount of existing modems and GPS values
                    _fieldHubs = new FieldHubs();
                    _modem = new Modem(_fieldHubs, _socket);
                }
                else
                {
                    this._modem.SocketIp = _socket.Ip;
                    // Port is stored as text in SocketInfo; a non-numeric value makes int.Parse
                    // throw FormatException here, inside the lock.
                    this._modem.SocketPort = int.Parse(_socket.Port);
                }



                // The Contains check keeps the reused modem from being listed twice when a later
                // search succeeds.
                if (!modems.Contains(_modem))
                    modems.Add(_modem);
                if (updateList != null)
                {
                    updateList();
                }
            }

            return true;
        }
    }
}
