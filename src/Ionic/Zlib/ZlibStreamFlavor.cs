/*
 * Enumerates the zlib, raw deflate and gzip stream flavors with explicit integer values.
 */
namespace Ionic.Zlib
{
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

}
