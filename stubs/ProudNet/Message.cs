// Stand-in for Nettention.Proud.Message (ProudNet network library, not available here): a growable
// byte buffer with a read offset. Values are written and read for real, little-endian; bool is one
// byte; RmiID is 16 bits; a string is its UTF-8 byte count (32-bit) followed by the bytes.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Nettention.Proud
{
    /// <summary>
    /// Writes append at Length through _Reserve, which grows the buffer to twice its size or to the
    /// needed length, whichever is larger, so a new message's 64 bytes become 128 at the 65th byte;
    /// reads move only ReadOffset, so writing never changes where the next read starts. A string
    /// read checks its 4-byte count, then the count plus that many bytes in long arithmetic, so a
    /// count near int.MaxValue cannot wrap past the check, and a negative count fails like a short
    /// read.
    /// </summary>
    public class Message
    {
        private byte[] m_Buffer;
        private int m_Length;
        private int m_ReadOffset;

        public Message()
        {
            m_Buffer = new byte[64];
        }

        /// <summary>A message holding a copy of the given bytes, read from the start.</summary>
        public Message(ByteArray data)
        {
            byte[] bytes = (data != null && data.data != null) ? data.data : new byte[0];
            m_Buffer = new byte[Math.Max(bytes.Length, 16)];
            Buffer.BlockCopy(bytes, 0, m_Buffer, 0, bytes.Length);
            m_Length = bytes.Length;
        }

        /// <summary>Number of bytes written.</summary>
        public int Length
        {
            get { return m_Length; }
        }

        /// <summary>Where the next Read starts; kept within 0..Length.</summary>
        public int ReadOffset
        {
            get { return m_ReadOffset; }
            set { m_ReadOffset = Math.Max(0, Math.Min(value, m_Length)); }
        }

        /// <summary>A copy of the bytes written so far.</summary>
        public ByteArray Data
        {
            get
            {
                ByteArray array = new ByteArray();
                array.data = new byte[m_Length];
                Buffer.BlockCopy(m_Buffer, 0, array.data, 0, m_Length);
                return array;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Write

        public void Write(bool value) { _Reserve(1)[0] = (byte)(value ? 1 : 0); }
        public void Write(byte value) { _Reserve(1)[0] = value; }
        public void Write(sbyte value) { _Reserve(1)[0] = (byte)value; }
        public void Write(short value) { BinaryPrimitives.WriteInt16LittleEndian(_Reserve(2), value); }
        public void Write(ushort value) { BinaryPrimitives.WriteUInt16LittleEndian(_Reserve(2), value); }
        public void Write(int value) { BinaryPrimitives.WriteInt32LittleEndian(_Reserve(4), value); }
        public void Write(uint value) { BinaryPrimitives.WriteUInt32LittleEndian(_Reserve(4), value); }
        public void Write(long value) { BinaryPrimitives.WriteInt64LittleEndian(_Reserve(8), value); }
        public void Write(ulong value) { BinaryPrimitives.WriteUInt64LittleEndian(_Reserve(8), value); }
        public void Write(float value) { BinaryPrimitives.WriteSingleLittleEndian(_Reserve(4), value); }
        public void Write(double value) { BinaryPrimitives.WriteDoubleLittleEndian(_Reserve(8), value); }
        public void Write(RmiID value) { Write((ushort)value); }

        /// <summary>A null string is written as an empty one.</summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write(bytes.Length);
            bytes.CopyTo(_Reserve(bytes.Length));
        }

        //////////////////////////////////////////////////////////////////////////
        // Read: each returns false and leaves the offset where it was when too few bytes are left.

        public bool Read(out bool value)
        {
            value = false;
            if (!_CanRead(1)) return false;
            value = m_Buffer[m_ReadOffset++] != 0;
            return true;
        }

        public bool Read(out byte value)
        {
            value = 0;
            if (!_CanRead(1)) return false;
            value = m_Buffer[m_ReadOffset++];
            return true;
        }

        public bool Read(out sbyte value)
        {
            value = 0;
            if (!_CanRead(1)) return false;
            value = (sbyte)m_Buffer[m_ReadOffset++];
            return true;
        }

        public bool Read(out short value)
        {
            value = 0;
            if (!_CanRead(2)) return false;
            value = BinaryPrimitives.ReadInt16LittleEndian(_Take(2));
            return true;
        }

        public bool Read(out ushort value)
        {
            value = 0;
            if (!_CanRead(2)) return false;
            value = BinaryPrimitives.ReadUInt16LittleEndian(_Take(2));
            return true;
        }

        public bool Read(out int value)
        {
            value = 0;
            if (!_CanRead(4)) return false;
            value = BinaryPrimitives.ReadInt32LittleEndian(_Take(4));
            return true;
        }

        public bool Read(out uint value)
        {
            value = 0;
            if (!_CanRead(4)) return false;
            value = BinaryPrimitives.ReadUInt32LittleEndian(_Take(4));
            return true;
        }

        public bool Read(out long value)
        {
            value = 0;
            if (!_CanRead(8)) return false;
            value = BinaryPrimitives.ReadInt64LittleEndian(_Take(8));
            return true;
        }

        public bool Read(out ulong value)
        {
            value = 0;
            if (!_CanRead(8)) return false;
            value = BinaryPrimitives.ReadUInt64LittleEndian(_Take(8));
            return true;
        }

        public bool Read(out float value)
        {
            value = 0;
            if (!_CanRead(4)) return false;
            value = BinaryPrimitives.ReadSingleLittleEndian(_Take(4));
            return true;
        }

        public bool Read(out double value)
        {
            value = 0;
            if (!_CanRead(8)) return false;
            value = BinaryPrimitives.ReadDoubleLittleEndian(_Take(8));
            return true;
        }

        public bool Read(out RmiID value)
        {
            ushort raw;
            bool ok = Read(out raw);
            value = (RmiID)raw;
            return ok;
        }

        public bool Read(out string value)
        {
            value = null;
            if (!_CanRead(4)) return false;
            int count = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(m_Buffer, m_ReadOffset, 4));
            if (count < 0 || !_CanRead(4L + count)) return false;
            m_ReadOffset += 4;
            value = Encoding.UTF8.GetString(m_Buffer, m_ReadOffset, count);
            m_ReadOffset += count;
            return true;
        }

        //////////////////////////////////////////////////////////////////////////

        private Span<byte> _Reserve(int count)
        {
            if (m_Length + count > m_Buffer.Length)
                Array.Resize(ref m_Buffer, Math.Max(m_Buffer.Length * 2, m_Length + count));

            Span<byte> span = new Span<byte>(m_Buffer, m_Length, count);
            m_Length += count;
            return span;
        }

        private bool _CanRead(long count)
        {
            return m_ReadOffset + count <= m_Length;
        }

        private ReadOnlySpan<byte> _Take(int count)
        {
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(m_Buffer, m_ReadOffset, count);
            m_ReadOffset += count;
            return span;
        }
    }
}
