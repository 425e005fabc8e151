// Stand-in for the LZMA SDK's decoder, which this project lacks: the SDK's names as CompressCoder calls them, the work
// done by the SharpCompress package's LZMA decoder.
namespace SevenZip.Compression.LZMA
{
    internal class Decoder : SharpCompress.Compressors.LZMA.Decoder
    {
    }
}
