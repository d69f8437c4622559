namespace GalreLor
{
    internal static class PosHelper
    {
        /// <summary>
        /// Longitudinal redundancy check that ends a reader frame: the XOR of the first length
        /// bytes of data.
        /// </summary>
        public static byte GetLRC(byte[] data, int length)
        {
            byte lrc = 0;
            for (int i = 0; i < length; i++)
            {
                lrc ^= data[i];
            }
            return lrc;
        }
    }
}
