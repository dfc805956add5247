// Stand-in for the site's web API: the image that it answers for every picture and attachment.
using System;
using System.Buffers.Binary;

namespace PelriFen.Server
{
    /// <summary>
    /// A white 1x1 bitmap, built here as the BMP format lays it out.
    /// </summary>
    public static class BlankImage
    {
        public static readonly byte[] Bytes = Create();

        private static byte[] Create()
        {
            const int headerSize = 54;
            const int rowSize = 4; // three bytes of colour, padded to four
            var bmp = new byte[headerSize + rowSize];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(2), bmp.Length);
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(10), headerSize);
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(14), 40); // info header size
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(18), 1); // width
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(22), 1); // height
            BinaryPrimitives.WriteInt16LittleEndian(bmp.AsSpan(26), 1); // planes
            BinaryPrimitives.WriteInt16LittleEndian(bmp.AsSpan(28), 24); // bits per pixel
            BinaryPrimitives.WriteInt32LittleEndian(bmp.AsSpan(34), rowSize);
            bmp[headerSize] = bmp[headerSize + 1] = bmp[headerSize + 2] = 0xFF;
            return bmp;
        }
    }
}
