/*
 * Enumerations used by the zlib code: compression mode and strategy, flush types, and the internal
 * block states and deflate flavors. They hold no logic.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3
    }

    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2
    }

    internal enum DeflateFlavor
    {
        Store = 0,
        Fast = 1,
        Slow = 2
    }

    public enum FlushType
    {
        None = 0,
        Partial = 1,
        Sync = 2,
        Full = 3,
        Finish = 4
    }
}
