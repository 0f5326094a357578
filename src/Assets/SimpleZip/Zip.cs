namespace Assets.SimpleZip
{
    using System.Text;

    public static class Zip
    {
        public static byte[] Compress(string text) {
            return Ionic.Zlib.ZlibStream.CompressString(text);
        }

        /// <summary>
        /// Compress the input text by removing unnecessary data and encode the result as a Base64Url string.
        /// </summary>
        /// <param name="text">The text to compress.</param>
        /// <returns>The compressed text.</returns>
        public static string CompressToString(string text)
        {
            return Base64Url.Encode(Compress(text));
        }

        /// <summary>
        /// Decodes as UTF-8, matching the encoding CompressString uses, so Compress and Decompress
        /// round-trip text.
        /// </summary>
        public static string Decompress(byte[] bytes) {
            return Encoding.UTF8.GetString(Ionic.Zlib.ZlibStream.UncompressBuffer(bytes));
        }

        /// <summary>
        /// Expects a string produced by CompressToString: it is Base64Url-decoded first, then
        /// inflated with zlib.
        /// </summary>
        public static string Decompress(string data)
        {
            return Decompress(Base64Url.Decode(data));
        }
    }
}
