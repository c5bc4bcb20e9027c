namespace Ionic.Zlib
{
    /// <summary>
    /// Describes internal structure of the deflate stream
    /// </summary>
    internal enum DeflateFlavor
    {
        /// <summary>
        /// No explicit values: Store is 0, Fast 1, Slow 2.
        /// </summary>
        Store,
        Fast,
        Slow
    }
}
