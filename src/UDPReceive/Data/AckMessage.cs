namespace Mivatix.Slingshot.UDPReceive.Data
{
    class AckMessage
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
        public uint eventId;								/* Event ID of sequence number to which packet is acknowledged . 
															An additional payload may specify which fields should be included in the reply message. */
        public uint ackSeq;
        public AckMessage(long ModemId,
                                             uint AuthenticationInfo,
                                             uint Action,
                                             bool ByteOrder,
                                             bool Compression,
                                             bool Encryption,
                                             bool Acknowledgement,
                                             uint ApplicationID,
                                             uint Version,
                                             uint Sequencenumber,
                                             uint Packetlength,
                                             uint EventId,
                                             uint AckSeq)
        {
        modemId = ModemId;	// 64 bits
        authenticationInfo = AuthenticationInfo;	// 4 bits
        action = Action;	// 12 bits
        byteOrder = ByteOrder;	// 1 bit
        compression = Compression;	// 1 bit
        encryption = Encryption;	// 1 bit
        acknowledgement = Acknowledgement;	// 1 bit
        applicationID = ApplicationID;	// 8 bits
        version = Version;	// 8 bits
        sequencenumber = Sequencenumber;	// 32 bits
        packetlength = Packetlength;	// 16 bits
        eventId = EventId;	// 32 bits
        ackSeq = AckSeq;
        }


        public void sendAck()
        {

        }
    }
}
