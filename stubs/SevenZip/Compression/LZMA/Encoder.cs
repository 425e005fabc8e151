// Stand-in for the LZMA SDK's encoder, which this project lacks: the SDK's names as CompressCoder calls them, the work
// handed on to the SharpCompress package's LZMA stream.
global using LZMA = SevenZip.Compression.LZMA;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    internal class Encoder
    {
        readonly LzmaEncoderProperties _properties = new LzmaEncoderProperties();

        /// <summary>The five property bytes (lc/lp/pb and the dictionary size) that the decoder needs.</summary>
        public void WriteCoderProperties(Stream outStream)
        {
            byte[] properties = new LzmaStream(_properties, false, Stream.Null).Properties;
            outStream.Write(properties, 0, properties.Length);
        }

        /// <summary>Compresses inSize bytes of inStream (all of it when negative) onto outStream; outStream stays open.</summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            LzmaStream lzma = new LzmaStream(_properties, false, outStream);
            byte[] buffer = new byte[81920];
            long left = inSize < 0 ? long.MaxValue : inSize;
            int read;
            while (left > 0 && (read = inStream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, left))) > 0)
            {
                lzma.Write(buffer, 0, read);
                left -= read;
            }
            lzma.Dispose();
        }

    }
}
