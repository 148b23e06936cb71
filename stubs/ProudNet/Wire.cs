// Part of the stand-in for the ProudNet network library (not available here): the framing on the
// TCP connection between NetClient and the server stand-in (stubs/Servers/Proud keeps the same
// numbers). A frame is a 32-bit little-endian length of what follows, one kind byte, then the body.
using System;
using System.Buffers.Binary;
using System.IO;

namespace Nettention.Proud
{
    internal static class Wire
    {
        // client -> server: protocol GUID (16 bytes), host id to recover (int, 0 for a new join),
        // session key of that host (16 bytes), 1 when the client will try to recover a dropped
        // connection (byte)
        public const byte Hello = 1;
        // server -> client: host id (int), session key (16 bytes), reply length (int), reply bytes
        public const byte Welcome = 2;
        // server -> client: ErrorType (int), UTF-8 comment; the server closes the connection after it
        public const byte Refuse = 3;
        // client -> server: target count (int), targets (int each), message bytes
        // server -> client: source host id (int), message bytes
        public const byte Rmi = 4;
        // server -> client: member (int), group (int), member count (int), custom length (int), bytes
        public const byte P2PMemberJoin = 5;
        // server -> client: member (int), group (int), member count (int)
        public const byte P2PMemberLeave = 6;
        // client -> server: leaving on purpose (empty body)
        public const byte Bye = 7;

        public const int MaxFrameLength = 16 * 1024 * 1024;

        public static void WriteFrame(Stream stream, byte kind, byte[] body)
        {
            int bodyLength = (body != null) ? body.Length : 0;
            byte[] frame = new byte[5 + bodyLength];
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(frame, 0, 4), 1 + bodyLength);
            frame[4] = kind;
            if (bodyLength > 0)
                Buffer.BlockCopy(body, 0, frame, 5, bodyLength);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>False when the stream ended cleanly before a frame; throws on a broken frame.</summary>
        public static bool ReadFrame(Stream stream, out byte kind, out byte[] body)
        {
            kind = 0;
            body = null;
            byte[] header = new byte[4];
            int got = 0;
            while (got < 4)
            {
                int n = stream.Read(header, got, 4 - got);
                if (n <= 0)
                {
                    if (got == 0)
                        return false;
                    throw new EndOfStreamException();
                }
                got += n;
            }

            int length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 1 || length > MaxFrameLength)
                throw new InvalidDataException("bad frame length " + length);

            byte[] rest = new byte[length];
            stream.ReadExactly(rest, 0, length);
            kind = rest[0];
            body = new byte[length - 1];
            Buffer.BlockCopy(rest, 1, body, 0, length - 1);
            return true;
        }
    }
}
