using System;

namespace TalbeNia.Communicator.NASA
{
    public static class ByteUtility
    {
        /// <summary>
        /// The first length bytes as hex pairs separated by spaces.
        /// </summary>
        public static string ToString(byte[] bytes, int length)
        {
            return BitConverter.ToString(bytes, 0, length).Replace('-', ' ');
        }
    }

    public static class IndoorOptionCode
    {
        /// <summary>
        /// The option code as its hex digits, two per byte.
        /// </summary>
        public static string ToString(byte[] option)
        {
            return BitConverter.ToString(option).Replace("-", "");
        }
    }
}
