namespace Ionic.Zlib
{
    /// <summary>
    /// An enum that specifies the compression strategy used by the ZLIB DEFLATE algorithm.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// Use this strategy when there is no specific expectation of the compression data.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Use the <c>Filtered</c> strategy for data produced by filtering (such as
        ///  pixels in an image).
        /// </summary>
        Filtered,
        /// <summary>
        /// Use HuffmanOnly to force Huffman encoding only (no string match).
        /// </summary>
        HuffmanOnly,
    }


}
