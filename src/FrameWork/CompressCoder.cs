/*
 * Compresses and restores whole files in two stages, LZF and then LZMA, through the public
 * CompressFile and DecompressFile pair. An archive holds the LZMA coder properties, then an 8-byte
 * length from BitConverter, then the LZMA stream, and the decoders read these back in the same
 * order, so both sides must keep this layout. The stored length is the LZF output size, not the
 * original file size, because LZMA runs over the LZF bytes. ReadFile and WriteFile move each file
 * through memory as one byte array.
 */
using System;
using System.IO;
using SevenZip.Compression;

namespace FrameWork
{
	public class CompressCoder
	{
		public CompressCoder()
		{
		}

		/// <summary>
		/// LZF runs first and LZMA runs over its output; DecompressFile undoes the two in reverse
		/// order.
		/// </summary>
		public static void CompressFile(string inFile, string outFile)
		{
			CompressCoder.CompressLZF_LZMA(inFile, outFile);
		}

		public static void DecompressFile(string inFile, string outFile)
		{
			CompressCoder.DecompressLZMA_LZF(inFile, outFile);
		}

		private static void CompressLZMA(string inFile, string outFile)
		{
			LZMA.Encoder encoder = new LZMA.Encoder();
			FileStream fileStream = new FileStream(inFile, FileMode.Open);
			FileStream outFileStream = new FileStream(outFile, FileMode.Create);

			// The properties block goes first; the decompressors read 5 bytes back as properties,
			// then 8 bytes as the length, before decoding.
			encoder.WriteCoderProperties(outFileStream);

			// Write file size
			long fileLength = fileStream.Length;
			outFileStream.Write(BitConverter.GetBytes(fileLength), 0, 8);
			encoder.Code(fileStream, outFileStream, fileStream.Length, -1, null);
			outFileStream.Flush();
			outFileStream.Close();
			fileStream.Close();
		}

		private static void CompressLZF(string inFile, string outFile)
		{
			byte[] readBytes = ReadFile(inFile);
			byte[] writeBytes = LZFCoder.Compress(readBytes);
			WriteFile(writeBytes, outFile);
		}

		private static void CompressLZF_LZMA(string inFile, string outFile)
		{
			byte[] readBytes = ReadFile(inFile);
			byte[] lzfCompress = LZFCoder.Compress(readBytes);

			// The LZF result is wrapped in memory so the LZMA encoder can read it as a stream; its
			// Length is the size that gets recorded.
			Stream outStream = new MemoryStream(lzfCompress);

			FileStream fileStream = new FileStream(outFile, FileMode.Create);

			LZMA.Encoder encoder = new LZMA.Encoder();

			encoder.WriteCoderProperties(fileStream);

			// Written in the machine's byte order. DecompressLZMA_LZF turns it back with
			// BitConverter.ToInt64 and passes it as the output size, so decoding stops after that
			// many bytes.
			fileStream.Write(BitConverter.GetBytes(outStream.Length), 0, 8);
			encoder.Code(outStream, fileStream, outStream.Length, -1, null);
			fileStream.Flush();
			fileStream.Close();
			outStream.Close();
		}

		private static void DecompressLZMA(string inFile, string outFile)
		{
			LZMA.Decoder decoder = new LZMA.Decoder();

			FileStream fileStream = new FileStream(inFile, FileMode.Open, FileAccess.Read);

			FileStream outFileStream = new FileStream(outFile, FileMode.Create, FileAccess.Write);
			byte[] properties = new byte[5];
			fileStream.Read(properties, 0, 5);
			byte[] sizeBytes = new byte[8];
			fileStream.Read(sizeBytes, 0, 8);
			long outSize = BitConverter.ToInt64(sizeBytes, 0);

			decoder.SetDecoderProperties(properties);
			decoder.Code(fileStream, outFileStream, fileStream.Length, outSize, null);

			outFileStream.Flush();
			outFileStream.Close();
			fileStream.Close();
		}

		private static void DecompressLZF(string inFile, string outFile)
		{
			byte[] readBytes = ReadFile(inFile);
			byte[] writeBytes = LZFCoder.Decompress(readBytes);
			WriteFile(writeBytes, outFile);
		}

		private static void DecompressLZMA_LZF(string inFile, string outFile)
		{
			LZMA.Decoder decoder = new LZMA.Decoder();

			// Closed on leaving, also when a corrupt archive makes the decoder throw.
			using FileStream fileStream = new FileStream(inFile, FileMode.Open, FileAccess.Read);

			// LZMA output is kept in memory because LZFCoder.Decompress takes the whole buffer at
			// once.
			MemoryStream outStream = new MemoryStream();

			byte[] properties = new byte[5];
			fileStream.Read(properties, 0, 5);
			byte[] sizeBytes = new byte[8];
			fileStream.Read(sizeBytes, 0, 8);
			long outSize = BitConverter.ToInt64(sizeBytes, 0);

			decoder.SetDecoderProperties(properties);
			decoder.Code(fileStream, outStream, fileStream.Length, outSize, null);

			fileStream.Close();

			BinaryReader binaryReader = new BinaryReader(outStream);
			// Decoding leaves the position at the end, so without this rewind ReadBytes would
			// return nothing.
			binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
			byte[] readBytes = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);

			byte[] writeBytes = LZFCoder.Decompress(readBytes);
			WriteFile(writeBytes, outFile);
		}

		/// <summary>
		/// Returns the full contents of fileName; any open or read error is rethrown once the
		/// stream is closed.
		/// </summary>
		private static byte[] ReadFile(string fileName)
		{
			FileStream fileStream = null;

			byte[] bytes = new byte[0];
			try
			{
				fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				BinaryReader binaryReader = new BinaryReader(fileStream);
				binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
				bytes = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
				return bytes;
			}
			catch
			{
				// A read failure reaches the caller, which would otherwise go on with zero bytes.
				throw;
			}
			finally
			{
				if (fileStream != null)
				{
					// Runs on success and on failure, so the handle is released even when the read
					// throws.
					fileStream.Close();
				}
			}
		}

		/// <summary>
		/// Replaces any existing file at fileName, since FileMode.Create truncates it before
		/// writing.
		/// </summary>
		private static void WriteFile(byte[] writeBytes, string fileName)
		{
			FileStream fileStream = null;
			try
			{
				// Write errors reach the caller.
				fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				fileStream.Write(writeBytes, 0, writeBytes.Length);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (fileStream != null)
				{
					// Flush and Close run even when Write throws, so the handle is still released.
					fileStream.Flush();
					fileStream.Close();
				}
			}
		}
	}
}
