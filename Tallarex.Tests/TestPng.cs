/*
 * Builds a minimal PNG file by hand: signature, header chunk, one text chunk per dictionary entry,
 * a single image-data chunk and the end chunk. Each chunk carries its length and checksum, so the
 * batch tests can read the images and their texts.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tallarex.Tests
{
    /// <summary>
    /// Writes a small grey PNG carrying tEXt chunks, as the recognition stand-in reads them.
    /// </summary>
    internal static class TestPng
    {
        /// <summary>
        /// Parent folders are created first, and File.Create replaces any existing file at the
        /// path.
        /// </summary>
        public static void Write(string path, int width, int height, IDictionary<string, string> texts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = new BinaryWriter(File.Create(path)))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new List<byte>();
                header.AddRange(BigEndian(width));
                header.AddRange(BigEndian(height));
                header.AddRange(new byte[] { 8, 0, 0, 0, 0 });
                Chunk(file, "IHDR", header.ToArray());
                foreach (var text in texts)
                    Chunk(file, "tEXt", Encoding.ASCII.GetBytes(text.Key + "\0" + text.Value));
                Chunk(file, "IDAT", Pixels(width, height));
                Chunk(file, "IEND", new byte[0]);
            }
        }

        // zlib stream with one stored block: each row is filter byte 0 and black pixels.
        private static byte[] Pixels(int width, int height)
        {
            // Each row has one filter byte plus one zero byte per pixel. A 6 by 4 image gives 7 ×
            // 4 = 28 bytes.
            byte[] raw = new byte[(width + 1) * height];
            // The stored block length and its one's complement take two little-endian bytes each,
            // so (width + 1) × height must not exceed 65535.
            var data = new List<byte> { 0x78, 0x01, 1, (byte)raw.Length, (byte)(raw.Length >> 8), (byte)~raw.Length, (byte)(~raw.Length >> 8) };
            data.AddRange(raw);
            // Adler-32 over the raw bytes. Since every byte is zero, a stays 1 and b ends equal to
            // the length: 28 for 6 by 4.
            uint a = 1, b = 0;
            foreach (byte x in raw)
            {
                a = (a + x) % 65521;
                b = (b + a) % 65521;
            }
            data.AddRange(BigEndian((int)((b << 16) | a)));
            return data.ToArray();
        }

        private static void Chunk(BinaryWriter file, string type, byte[] data)
        {
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            // Bitwise CRC-32 over the type and data, but not the length, complemented at the end
            // as PNG chunks require.
            uint crc = 0xFFFFFFFF;
            foreach (byte x in typed)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            file.Write(BigEndian(data.Length));
            file.Write(typed);
            file.Write(BigEndian((int)~crc));
        }

        private static byte[] BigEndian(int value)
        {
            // The most significant byte comes first, as PNG lengths, sizes and checksums need.
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
