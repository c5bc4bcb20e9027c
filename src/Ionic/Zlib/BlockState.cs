namespace Ionic.Zlib
{
    /// <summary>
    /// Describes how compression performs on a buffer of data.
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// More input is needed before the block can be completed.
        /// </summary>
        NeedMore = 0,
        /// <summary>
        /// The block is done.
        /// </summary>
        BlockDone,
        /// <summary>
        /// Finishing has started.
        /// </summary>
        FinishStarted,
        /// <summary>
        /// Finishing is done.
        /// </summary>
        FinishDone
    }

}
