/*
 * Decodes status packets into a list of typed records. decomposeMessage reads a header record at
 * offset 0. Starting at byte 24, it then reads up to four optional sections in fixed order: modem,
 * RF, I/O and GPS. The header's variant number for each section selects which one is read, and the
 * offset advances by the size each record reports. ParseBuffer gathers raw bytes, finds a frame
 * starting with 0x90 0xCC and hands one complete frame to decomposeMessage.
 */
using Mivatix.Slingshot.UDPReceive.Data;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
namespace Mivatix.Slingshot.UDPReceive
{
    public class UDPManager
    {
        public static UdpClient Client;

        /// <summary>
        /// Keeps bytes received but not yet consumed as a frame, carried across ParseBuffer calls.
        /// </summary>
        private List<byte> rxBuffer = new List<byte>();

        public List<dataobject> Data = new List<dataobject>();

        public UDPManager()
        {
        }


        public void decomposeMessage(byte[] message)
        {
            // A fresh list replaces the old one, so callers must read Data after each call; a
            // reference taken earlier still holds the previous packet's records.
            this.Data = new List<dataobject>();

            BepMessage bepMessage = new BepMessage(message, 0);
            this.Data.Add(bepMessage);
            // Sections start at byte 24 whatever the header record reports about its own size.
            int iIndex = 24;


            // Order matters because each section begins where the previous one ended: if a
            // ModemInfo1 record reported amount 20, the RF section would be read from byte 44.
            switch (bepMessage.p_modemInfo)
            {
                case 0:
                    break;
                case 1:
                    {
                        ModemInfo1 modemInfo = new ModemInfo1(message, iIndex);
                        iIndex += modemInfo.amount;
                        this.Data.Add(modemInfo);
                        break;
                    }
                case 2:
                    {
                        ModemInfo2 modemInfo2 = new ModemInfo2(message, iIndex);
                        iIndex += modemInfo2.amount;
                        this.Data.Add(modemInfo2);
                        break;
                    }
                case 3:
                    {
                        ModemInfo3 modemInfo3 = new ModemInfo3(message, iIndex);
                        iIndex += modemInfo3.amount;
                        this.Data.Add(modemInfo3);
                        break;
                    }
            }

            switch (bepMessage.p_rfInfo)
            {
                case 0:
                    break;
                case 1:
                    {
                        RFInformation1 rfInformation = new RFInformation1(message, iIndex);
                        iIndex += rfInformation.amount;
                        this.Data.Add(rfInformation);
                        break;
                    }
                case 2:
                    {
                        RFInformation2 rfInformation2 = new RFInformation2(message, iIndex);
                        iIndex += rfInformation2.amount;
                        this.Data.Add(rfInformation2);
                        break;
                    }
                case 3:
                    {
                        RFInformation3 rfInformation3 = new RFInformation3(message, iIndex);
                        iIndex += rfInformation3.amount;
                        this.Data.Add(rfInformation3);
                        break;
                    }
            }

            // For I/O and GPS only variant 1 is decoded; variants 2 and 3 add no record and do not
            // advance iIndex.
            switch (bepMessage.p_ioInfo)
            {
                case 0:
                    break;
                case 1:
                    {
                        IOInfo1 ioInfo = new IOInfo1(message, iIndex);
                        iIndex += ioInfo.amount;
                        this.Data.Add(ioInfo);
                        break;
                    }
                case 2:
                    break;
                case 3:
                    break;
            }

            switch (bepMessage.p_gpsInfo)
            {
                case 0:
                    break;
                case 1:
                    {
                        GPSInfo1 gpsInfo = new GPSInfo1(message, iIndex);
                        iIndex += gpsInfo.amount;
                        this.Data.Add(gpsInfo);
                        break;
                    }
                case 2:
                    break;
                case 3:
                    break;
            }
        }

        /// <summary>
        /// Appends the new bytes, scans for one frame, and on finding a complete one removes it and
        /// everything before it from rxBuffer, then decodes it. At most one frame is handled per
        /// call.
        /// </summary>
        private void ParseBuffer(byte[] incomingData)
        {

                rxBuffer.AddRange(incomingData);

            byte[] msg;
            bool messageAdded = false;
            bool messageReady = false;
            int startIndex = 0;
            int endIndex = 0;
            // The scan runs over this snapshot, so rxBuffer can be trimmed inside the loop; the
            // loop stops right after any removal.
            byte[] buffer = rxBuffer.ToArray();

                // An incomplete header or frame ends the loop without removing anything, so the
                // bytes stay in rxBuffer for the next call.
                for (int i = 0; i < buffer.Length; i++)
                {
                    // Check header
                    if (messageAdded == false && i + 1 < buffer.Length && buffer[i] == 0x90 && buffer[i + 1] == 0xCC)
                    {
                        // Wait for more data until the length field has arrived
                        if (i + 17 >= buffer.Length)
                            break;

                        // The two bytes at marker+16 give the frame length counted from the
                        // marker, read in the host's byte order.
                        int messageLength = BitConverter.ToUInt16(buffer, i + 16);

                        // A message always covers its own length field
                        if (messageLength < 18)
                            continue;

                        // Set start and end indexes for easier data retrieval
                        startIndex = i;
                        // Example: a marker at i = 5 with length 40 gives endIndex 45, so the
                        // frame is bytes 5 to 44.
                        endIndex = i + messageLength;
                        messageAdded = true;
                    }
                    // Check if data is complete
                    if (messageAdded && i == endIndex - 1)
                    {
                        // Copy the data into a byte array
                        msg = new byte[endIndex - startIndex];
                        // Removing up to endIndex also drops any bytes that preceded the marker.
                        Array.Copy(buffer, startIndex, msg, 0, endIndex - startIndex);

                        // Remove message from buffer
                        rxBuffer.RemoveRange(0, endIndex);

                        decomposeMessage(msg);
                        // Only one frame is decoded per call; any further frames stay buffered
                        // until the next call.
                        break;
                    }
                    else if (messageReady == true && messageAdded == false)
                    {
                        rxBuffer.RemoveRange(0, endIndex);
                    }
                }

            
        }

    }
}
