// Plug-in stand-in: the LZF byte-array coder that CompressCoder calls (LZFCoder.Compress / Decompress), written here in
// the LZF format: a control byte below 32 starts a run of control+1 literal bytes; any other starts a back reference of
// (control >> 5) + 2 bytes (7 means a length byte follows) at a 13-bit distance.
using System;
using System.Collections.Generic;

public static class LZFCoder
{
    const int HashLog = 14;
    const int MaxLiteral = 32;
    const int MaxOffset = 1 << 13;
    const int MaxReference = (1 << 8) + (1 << 3);

    public static byte[] Compress(byte[] input)
    {
        List<byte> output = new List<byte>(input.Length + input.Length / MaxLiteral + 1);
        int[] table = new int[1 << HashLog];
        Array.Fill(table, -1);
        int ip = 0;
        int literalStart = 0;
        while (ip + 2 < input.Length)
        {
            uint hash = ((uint)((input[ip] << 16) | (input[ip + 1] << 8) | input[ip + 2]) * 2654435761u) >> (32 - HashLog);
            int reference = table[hash];
            table[hash] = ip;
            int offset = ip - reference - 1;
            if (reference < 0 || offset >= MaxOffset
                || input[reference] != input[ip] || input[reference + 1] != input[ip + 1] || input[reference + 2] != input[ip + 2])
            {
                ip++;
                continue;
            }
            int length = 3;
            int maxLength = Math.Min(MaxReference, input.Length - ip);
            while (length < maxLength && input[reference + length] == input[ip + length])
            {
                length++;
            }
            addLiterals(output, input, literalStart, ip);
            length -= 2;
            if (length < 7)
            {
                output.Add((byte)((length << 5) | (offset >> 8)));
            }
            else
            {
                output.Add((byte)((7 << 5) | (offset >> 8)));
                output.Add((byte)(length - 7));
            }
            output.Add((byte)offset);
            ip += length + 2;
            literalStart = ip;
        }
        addLiterals(output, input, literalStart, input.Length);
        return output.ToArray();
    }

    public static byte[] Decompress(byte[] input)
    {
        List<byte> output = new List<byte>(input.Length * 2);
        int ip = 0;
        while (ip < input.Length)
        {
            int control = input[ip++];
            if (control < MaxLiteral)
            {
                for (int i = 0; i <= control; i++)
                {
                    output.Add(input[ip++]);
                }
                continue;
            }
            int length = control >> 5;
            if (length == 7)
            {
                length += input[ip++];
            }
            int reference = output.Count - ((control & 0x1f) << 8) - input[ip++] - 1;
            if (reference < 0)
            {
                throw new FormatException("LZF back reference before the start of the data");
            }
            for (int i = 0; i < length + 2; i++)
            {
                output.Add(output[reference + i]);
            }
        }
        return output.ToArray();
    }

    static void addLiterals(List<byte> output, byte[] input, int start, int end)
    {
        while (start < end)
        {
            int count = Math.Min(MaxLiteral, end - start);
            output.Add((byte)(count - 1));
            for (int i = 0; i < count; i++)
            {
                output.Add(input[start + i]);
            }
            start += count;
        }
    }
}
