/*
 * Builds and parses length-prefixed binary messages in a byte array, storing every multi-byte
 * number most significant byte first. Outgoing messages come from create(code, len), which
 * reserves a 4-byte length slot and writes a 2-byte code. Callers then append fields with the
 * write methods and call beforeSend to fill the length slot. Incoming messages come from
 * create(data, index), which reads the 4-byte length and sizes the array, after which the read
 * methods consume fields in the order they were written. Instances are recycled through two static
 * pools, each locked on itself, and freeBuffer hands them back.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace FrameWork
{
    /// <summary>
    /// Holds one byte array with separate read and write cursors; neither cursor is checked against
    /// data.Length, so going past the end raises the array's index exception.
    /// </summary>
    public class ByteBuffer
    {
        /// <summary>
        /// Message length decoded from the first four bytes by create(data, index); copyBuffer uses
        /// it as the number of bytes to copy.
        /// </summary>
        public int recvMsgLen;

        /// <summary>
        /// Default array capacity; an incoming message longer than this gets an array of exactly
        /// its length.
        /// </summary>
        public const int MAX_MSG_LEN = 1024;

        private static Encoding UTF8 = Encoding.UTF8;

        private static Pool<ByteBuffer> _writePool = new Pool<ByteBuffer>();

        private static Pool<ByteBuffer> _readPool = new Pool<ByteBuffer>();

        /// <summary>
        /// Scratch arrays shared by all instances, which readFloat and readDouble reuse to hold
        /// reversed bytes.
        /// </summary>
        private static byte[] _b8 = new byte[8];
        private static byte[] _b4 = new byte[4];

        /// <summary>
        /// Keeps the pooled buffer's array when it holds at least len bytes, otherwise replaces it.
        /// After the header writes, writeIndex is 6: four zero bytes reserved for the length and
        /// two for the code.
        /// </summary>
        public static ByteBuffer create(short code, int len = MAX_MSG_LEN)
        {
            lock(_writePool)
            { 
                ByteBuffer buffer = _writePool.get();
                if (buffer.data == null || buffer.data.Length < len)
                {
                    buffer.data = new byte[len];
                }

                buffer.writeIndex = 0;
                buffer.writeInt(0);
                buffer.writeShort(code);
                return buffer;
            }
        }

        /// <summary>
        /// Makes an unpooled buffer with an array of exactly size bytes and no header, so writes
        /// start at offset 0.
        /// </summary>
        public static ByteBuffer createFixSize(int size)
        {
            ByteBuffer buffer = new ByteBuffer();
            if (buffer.data == null)
            {
                buffer.data = new byte[size];
            }
            buffer.writeIndex = 0;
            return buffer;
        }

        /// <summary>
        /// Wraps the given array without copying it, so later changes through either reference are
        /// seen by the other; reading starts at offset 0.
        /// </summary>
        public static ByteBuffer copy(byte[] data)
        {
            ByteBuffer buffer = new ByteBuffer();
            buffer.data = data;
            buffer.readIndex = 0;
            return buffer;
        }


        /// <summary>
        /// Only the length is taken from data; the array it sizes is not filled from data here.
        /// </summary>
        public static ByteBuffer create(byte[] data, int index = 0)
        {
            lock(_readPool)
            { 
                ByteBuffer buffer = _readPool.get();
                // Big-endian decode of data[index] to data[index + 3]; for example, bytes 00 00 01
                // 2C give 300.
                buffer.recvMsgLen = (data[index] & 0xff) << 24 | (data[index + 1] & 0xff) << 16 | (data[index + 2] & 0xff) << 8 | data[index + 3] & 0xff;
                // A length above 1024 gets a fresh array of that exact size. Otherwise any
                // existing pooled array is kept, and only a buffer that never had one gets 1024
                // bytes.
                if (buffer.recvMsgLen > MAX_MSG_LEN)
                {
                    buffer.data = new byte[buffer.recvMsgLen];
                }
                else if (buffer.data == null)
                {
                    buffer.data = new byte[MAX_MSG_LEN];
                }

                buffer.readIndex = 0;
                return buffer;
            }
        }

        /// <summary>
        /// Copies the first recvMsgLen bytes into a new, unpooled buffer, so the copy stays valid
        /// after the source goes back through freeBuffer.
        /// </summary>
        public static ByteBuffer copyBuffer(ByteBuffer buffer)
        {
            ByteBuffer buf = new ByteBuffer();
            buf.recvMsgLen = buffer.recvMsgLen;
            buf.readIndex = 0;
            buf.data = new byte[buf.recvMsgLen];
            Array.Copy(buffer.data, 0, buf.data, 0, buffer.recvMsgLen);
            return buf;
        }

        /// <summary>
        /// isRead picks the pool. Pass true for buffers from create(data, index) and false for
        /// those from create(code, len), since each create overload takes from only one pool.
        /// </summary>
        public static void freeBuffer(ByteBuffer buffer, bool isRead)
        {
            if (isRead)
            {
                lock(_readPool)
                {
                    _readPool.set(buffer);
                }
               
            }
            else
            {
                lock(_writePool)
                {
                    _writePool.set(buffer);
                }
            }
        }

        public int readIndex;

        public int writeIndex;

        public byte[] data;

        /// <summary>
        /// Sets writeIndex to 4, just past the length slot, so appended fields follow it and
        /// beforeSend can fill it later.
        /// </summary>
        public void reset(byte[] data)
        {
            this.data = data;
            this.writeIndex = 4;
            this.readIndex = 0;
        }

        /// <summary>
        /// Stores writeIndex minus 4, the byte count after the length slot, big-endian in bytes 0
        /// to 3. Example: a code plus one int leaves writeIndex at 10, so the header becomes 00 00
        /// 00 06.
        /// </summary>
        public void beforeSend()
        {
            int index = writeIndex - 4; //ignore len          
            data[0] = (byte)(index >> 24);
            data[1] = (byte)(index >> 16);
            data[2] = (byte)(index >> 8);
            data[3] = (byte)(index);
        }

        #region Read
        public byte readByte()
        {
            return data[readIndex++];
        }

        public short readShort()
        {
            // The first byte becomes bits 8 to 15 and the cast to short keeps the sign, so FF FE
            // reads as -2.
            short ret = (short)(data[readIndex] << 8 | data[readIndex + 1] & 0xff);
            readIndex += 2;
            return ret;
        }


        public ushort readUshort()
        {
            // Same bytes as readShort but unsigned, so FF FE reads as 65534.
            ushort ret = (ushort)(data[readIndex] << 8 | data[readIndex + 1] & 0xff);
            readIndex += 2;
            return ret;
        }

        public int readInt()
        {
            int ret = (data[readIndex] & 0xff) << 24 | (data[readIndex + 1] & 0xff) << 16 | (data[readIndex + 2] & 0xff) << 8 | data[readIndex + 3] & 0xff;
            readIndex += 4;
            return ret;
        }

        public long readLong()
        {
            long ret = ((long)(data[readIndex] & 0xff)) << 56 | ((long)(data[readIndex + 1] & 0xff)) << 48 | ((long)(data[readIndex + 2] & 0xff)) << 40 | ((long)(data[readIndex + 3] & 0xff)) << 32 | ((long)(data[readIndex + 4] & 0xff)) << 24 | ((long)(data[readIndex + 5] & 0xff)) << 16 | ((long)(data[readIndex + 6] & 0xff)) << 8 | (long)(data[readIndex + 7] & 0xff);
            readIndex += 8;
            return ret;
        }

        public float readFloat()
        {
            var ret = 0.0f;
            // https://stackoverflow.com/questions/2782647/how-to-get-array-of-bytes-from-a-decimal-value
            if (BitConverter.IsLittleEndian)
            {
                // The wire order is big-endian, so on a little-endian host the four bytes are
                // copied in reverse into the shared scratch array before conversion.
                var buf = _b4;
                for (var i = 3; i >= 0; i--)
                {
                    buf[i] = data[this.readIndex++];
                }

                ret = BitConverter.ToSingle(buf, 0);
            }
            else
            {
                ret = BitConverter.ToSingle(data, this.readIndex);
                this.readIndex += 4;
            }

            return ret;
        }

        public double readDouble()
        {
            var ret = 0.0;
            // https://stackoverflow.com/questions/2782647/how-to-get-array-of-bytes-from-a-decimal-value
            if (BitConverter.IsLittleEndian)
            {
                // Same reversal as readFloat, over eight bytes.
                var buf = _b8;
                for (var i = 7; i >= 0; i--)
                {
                    buf[i] = data[this.readIndex++];
                }

                ret = BitConverter.ToDouble(buf, 0);
            }
            else
            {
                ret = BitConverter.ToDouble(data, this.readIndex);
                this.readIndex += 8;
            }

            return ret;
        }

        /// <summary>
        /// Reads a 2-byte byte count, then that many UTF-8 bytes. Because the count is read as a
        /// signed short, a string must encode to at most 32767 bytes.
        /// </summary>
        public String readUTF()
        {
            int len = readShort(); //len
            string str = UTF8.GetString(data, readIndex, len); //start   len
            readIndex += len;
            return str;
        }

        /// <summary>
        /// Copies the bytes out, so the result does not share storage with data.
        /// </summary>
        public byte[] readBytes(int length)
        {
            byte[] outputBytes = new byte[length];
            Buffer.BlockCopy(data, readIndex, outputBytes, 0, length);            
            readIndex += length;
            return outputBytes;
        }

        /// <summary>
        /// Buffer.BlockCopy moves raw bytes, so each element is read in the host's byte order, not
        /// the big-endian order readFloat uses; length counts elements of 4 bytes each.
        /// </summary>
        public float[] readFloatArr(int length)
        {
            float[] arr = new float[length];
            Buffer.BlockCopy(data, readIndex, arr, 0, length * 4);
            readIndex += length * 4;
            return arr;
        }

        /// <summary>
        /// As in readFloatArr: host byte order, 4 bytes per element.
        /// </summary>
        public int[] readIntArr(int length)
        {
            int[] arr = new int[length];
            Buffer.BlockCopy(data, readIndex, arr, 0, length * 4);
            readIndex += length * 4;
            return arr;
        }
        #endregion

        #region Write    
        public void writeByte(int value)
        {
            data[writeIndex++] = (byte)value;
        }
        /// <summary>
        /// Writes at an absolute offset and leaves writeIndex unchanged, so it can overwrite a
        /// field already written.
        /// </summary>
        public void writeUshort(int value, int index)
        {
           byte[] bytes = BitConverter.GetBytes((ushort)value);
           if (BitConverter.IsLittleEndian)
            {
                data[index++] = bytes[1];
                data[index++] = bytes[0];
            }
            else
            {              
                data[index++] = bytes[0];
                data[index++] = bytes[1];
            }
        }

        /// <summary>
        /// GetBytes returns host order, so on little-endian hosts the two bytes are swapped to put
        /// the high byte first; only the low 16 bits of value are kept.
        /// </summary>
        public void writeShort(int value)
        {
            byte[] bytes = BitConverter.GetBytes((short)value);
            if (BitConverter.IsLittleEndian)
            {
                data[writeIndex++] = bytes[1];
                data[writeIndex++] = bytes[0];
            }
            else
            {
                data[writeIndex++] = bytes[0];
                data[writeIndex++] = bytes[1];
            }
        }

        public void writeUshort(int value)
        {
            byte[] bytes = BitConverter.GetBytes((ushort)value);
            if (BitConverter.IsLittleEndian)
            {
                data[writeIndex++] = bytes[1];
                data[writeIndex++] = bytes[0];
            }
            else
            {
                data[writeIndex++] = bytes[0];
                data[writeIndex++] = bytes[1];
            }
        }

        public void writeInt(int value)
        {
            byte[] temp = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                for (var i = 3; i >= 0; i--)
                {
                    data[writeIndex++] = temp[i];
                }
            }
            else
            {
                Buffer.BlockCopy(temp, 0, data, writeIndex, 4);
                writeIndex += 4;
            }
        }

        /// <summary>
        /// Overwrites 4 big-endian bytes at index without moving writeIndex; index advances only as
        /// a local.
        /// </summary>
        public void writeInt(int value, int index)
        {
            byte[] temp = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                for (var i = 3; i >= 0; i--)
                {
                    data[index++] = temp[i];
                }
            }
            else
            {

                Buffer.BlockCopy(temp, 0, data, index, 4);
            }
        }

        /// <summary>
        /// Puts the IEEE 754 single-precision bytes high first, matching readFloat.
        /// </summary>
        public void writeFloat(float value)
        {
            byte[] temp = BitConverter.GetBytes(value);
            // https://stackoverflow.com/questions/2782647/how-to-get-array-of-bytes-from-a-decimal-value
            if (BitConverter.IsLittleEndian)
            {
                for (var i = 3; i >= 0; i--)
                {
                    data[writeIndex++] = temp[i];
                }
            }
            else
            {
                Buffer.BlockCopy(temp, 0, data, writeIndex, 4);
                writeIndex += 4;
            }
        }

        /// <summary>
        /// Eight bytes, high first, matching readLong.
        /// </summary>
        public void writeLong(long value)
        {
            byte[] temp = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                for (var i = 7; i >= 0; i--)
                {
                    data[writeIndex++] = temp[i];
                }
            }
            else
            {
                Buffer.BlockCopy(temp, 0, data, writeIndex, 8);
                writeIndex += 8;
            }
        }

        /// <summary>
        /// The prefix is the encoded byte count, not the character count; for example, "é" gives 2.
        /// </summary>
        public void writeUTF(String value)
        {
            byte[] temp = UTF8.GetBytes(value);
            writeShort(temp.Length);
            Buffer.BlockCopy(temp, 0, data, writeIndex, temp.Length);
            writeIndex += temp.Length;
        }

        public void writeBytes(byte[] value)
        {
            Buffer.BlockCopy(value, 0, data, writeIndex, value.Length);
            writeIndex += value.Length;
        }

        /// <summary>
        /// Copies element bytes in host order, unlike writeFloat, matching readFloatArr.
        /// </summary>
        public void writeFloatArr(float[] value)
        {
            Buffer.BlockCopy(value, 0, data, writeIndex, value.Length * 4);
            writeIndex += value.Length * 4;
        }

        /// <summary>
        /// Host byte order, 4 bytes per element, matching readIntArr.
        /// </summary>
        public void writeIntArr(int[] value)
        {
            Buffer.BlockCopy(value, 0, data, writeIndex, value.Length * 4);
            writeIndex += value.Length * 4;
        }

        #endregion
    }
}
