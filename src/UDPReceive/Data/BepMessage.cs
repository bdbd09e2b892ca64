using System;

namespace Mivatix.Slingshot.UDPReceive.Data
{
    ///
    /// <summary>
    /// 
    /// BepMessage: Handles bytes arriving from the modem.
    /// 
    /// BepMessage is constructed in this way. The field names
    /// correspond with the accompanying document.
    /// 
    /// - The first bytes make the BepHeader which contains
    /// info on the modem id, action and payload.
    /// 
    /// - The following bytes contain information about the
    /// location of modem information, such as odometer,
    /// rfinformation, ioinformation and gpsinformation. 
    /// 
    /// - Before any of these informations are passed, they
    /// reside in the same byte[]. It has to be accessed
    /// with a proper pointer, and easiest is to create
    /// separate objects out of the byte[] around the
    /// pointer. 
    /// 
    ///
    /// </summary>
    internal class BepMessage : dataobject
    {
        public long modemId;								// The ID of the unit connected to the cell tower.
        public uint authenticationInfo;					// The upper 4 bits are the protocol version (currently 1), the lower 4 bits are reserved;
        public uint action;								// See the COMMAND_* defines in the 'appFrmwrkConstants.h' file.
        public bool byteOrder;							// FALSE to little endian Reserved. 
        public bool compression;							// Reserved.
        public bool encryption;							// Reserved.
        public bool acknowledgement;						// Reserved. 
        public uint applicationID;						// Reserved.
        public uint version;								// Reserved.
        public uint sequencenumber;						// This is the sequence number of this message (a packet can be sent multiple times for one message -> more than one reply per message possible). Should be included all other packets that are part of the message. 
        public uint packetlength;							// The length including all of the required fields & optional payloads.
        public uint eventId;                              /* Event ID of sequence number to which packet is acknowledged . 
                                                            An additional payload may specify which fields should be included in the reply message. */
        public uint p_odometer;							// Odometer
        public uint p_ipInfo;
        public uint p_modemInfo;							// New modem info control, points to modem information structure containing various modem information.
        public uint p_rfInfo;								// RF info control, points to RF information structure containing all RF related info about the devices current connection.
        public uint p_ioInfo;								// IO info control, points to IO information structure containing the status of the IO points commonly available from the majority of satellite gateways.
        public uint p_gpsInfo;								// GPS info, points to GPS information structure containing all info about satellite positioning.

        public BepMessage(byte[] message, int pointer)
        {
            CreateBepMessage(
                                             (System.BitConverter.ToInt64(message, 0)),
                                             Helper.byteToUint((byte)((message[8] >> 6) & 1),
                                                               (byte)((message[8] >> 7) & 1)),
                                             Helper.byteToUint((byte)((message[8] >> 4) & 1),
                                                               (byte)((message[8] >> 5) & 1)),
                                             System.Convert.ToBoolean((message[9] >> 4) & 1),
                                             System.Convert.ToBoolean((message[10] >> 7) & 1),
                                             System.Convert.ToBoolean((message[10] >> 6) & 1),
                                             System.Convert.ToBoolean((message[10] >> 5) & 1),
                                             (message[((message[10] >> 0) & 1)]),
                                             message[11],
                                             System.BitConverter.ToUInt32(message, 12),
                                             (uint)System.BitConverter.ToInt16(message, 16),
                                             System.BitConverter.ToUInt32(message, 18),
                                             Helper.byteToUint((byte)((message[22] >> 6) & 1),
                                                   (byte)((message[22] >> 7) & 1)),
                                              Helper.byteToUint((byte)((message[22] >> 4) & 1),
                                                   (byte)((message[22] >> 5) & 1)),
                                              Helper.byteToUint((byte)((message[23] >> 6) & 1),
                                                   (byte)((message[23] >> 7) & 1)),
                                              Helper.byteToUint((byte)((message[23] >> 4) & 1),
                                                   (byte)((message[23] >> 5) & 1)),
                                             Helper.byteToUint((byte)((message[23] >> 2) & 1),
                                                   (byte)((message[23] >> 3) & 1)),
                                              Helper.byteToUint((byte)((message[23] >> 0) & 1),
                                                   (byte)((message[23] >> 1) & 1)));
        }

        public void CreateBepMessage(
                                             long ModemId,                         // 64 bits
                                             uint AuthenticationInfo,              // 4 bits
                                             uint Action,                          // 12 bits
                                             bool ByteOrder,                       // 1 bit
                                             bool Compression,                     // 1 bit
                                             bool Encryption,                      // 1 bit
                                             bool Acknowledgement,                 // 1 bit
                                             uint ApplicationID,                   // 8 bits
                                             uint Version,                         // 8 bits
                                             uint Sequencenumber,                  // 32 bits
                                             uint Packetlength,                    // 16 bits
                                             uint EventId,                         // 32 bits
                                             uint Odometer,
                                             uint IpInfo,
                                             uint ModemInfo,
                                             uint RfInfo,
                                             uint IoInfo,
                                             uint GpsInfo)
        {
            this.modemId = ModemId;	// 64 bits
            this.authenticationInfo = AuthenticationInfo;	// 4 bits
            this.action = Action;	// 12 bits
            this.byteOrder = ByteOrder;	// 1 bit
            this.compression = Compression;	// 1 bit
            this.encryption = Encryption;	// 1 bit
            this.acknowledgement = Acknowledgement;	// 1 bit
            this.applicationID = ApplicationID;	// 8 bits
            this.version = Version;	// 8 bits
            this.sequencenumber = Sequencenumber;	// 32 bits
            this.packetlength = Packetlength;	// 16 bits
            this.eventId = EventId;	// 32 bits
            this.p_odometer = Odometer;
            this.p_ipInfo = IpInfo;
            this.p_modemInfo = ModemInfo;
            this.p_rfInfo = RfInfo;
            this.p_ioInfo = IoInfo;
            this.p_gpsInfo = GpsInfo;
            
        }

        public string toString()
        {
            return "\nBepHeader:\n\nmodemId: " + modemId + "\nauthenticationInfo: " + authenticationInfo + "" +
                "\naction: " + action + "\nbyteOrder: " + byteOrder + "\ncompression: " + compression + "\nencryption: " + encryption +
                "\nacknowledgement: " + acknowledgement + "\napplicationID: " + applicationID + "\nversion: " + version + "" +
                "\nsequencenumber: " + sequencenumber + "\npacketlength: " + packetlength + "\neventId: " + eventId + "" +
                "\np_odometer: " + p_odometer + "\np_ipInfo: " + p_ipInfo + "\np_modemInfo: " + p_modemInfo +
                "\np_rfInfo: " + p_rfInfo + "\np_ioInfo: " + p_ioInfo + "\np_gpsInfo: " + p_gpsInfo;
        }



        /* Generic getter. */
        public string getName()
        {
            return this.GetType().Name;
        }
    }
}
