/*
 * Carries one received byte array and the time it arrived as event data; both are set once, at
 * construction.
 */
using System;

namespace TalbeNia.Communicator
{
    public class BytesReceiveEventArgs : EventArgs
    {
        public byte[] Data { get; private set; }
        public DateTime TimeStamp { get; private set; }

        public BytesReceiveEventArgs(byte[] data, DateTime timeStamp)
        {
            Data = data;
            TimeStamp = timeStamp;
        }
    }
}
