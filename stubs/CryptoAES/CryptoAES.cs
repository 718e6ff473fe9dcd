// Stand-in for the display files' decoder. The project ships no decoder for hidden resources:
// Decrypt decodes nothing and hands back no bytes, so a display file that is not plain is refused.
namespace TalbeNia.Shared
{
    public static class CryptoAES
    {
        public static byte[] Decrypt(byte[] data, string key)
        {
            return new byte[0];
        }
    }
}
