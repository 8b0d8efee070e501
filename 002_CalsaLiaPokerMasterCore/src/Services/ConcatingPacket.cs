using System;
using System.Collections.Generic;
using System.IO;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// One packet being joined from its segments; ExpectedLength counts the header too.
    /// </summary>
    public class ConcatingPacket<T>
    {
        readonly List<byte> _bytes;

        public readonly DateTime Created;

        public int ExpectedLength { get; }

        public int CurrentLength => _bytes.Count;

        public ConcatingPacket(byte[] body, int expectedLength, DateTime created, uint sequenceNumber)
        {
            _bytes = new List<byte>(body);
            ExpectedLength = expectedLength;
            Created = created;
        }

        public void Add(byte[] bytes)
        {
            _bytes.AddRange(bytes);
        }

        /// <summary>
        /// A later segment that still fits.
        /// </summary>
        public bool CanAddPartialPacket(byte[] bytes, DateTime dateCreated, uint sequenceNumber)
        {
            return dateCreated >= Created && CurrentLength + bytes.Length <= ExpectedLength;
        }

        /// <summary>
        /// A later segment that fills the packet exactly.
        /// </summary>
        public bool CanCompleteByPartialPacket(byte[] bytes, DateTime dateCreated, uint sequenceNumber)
        {
            return dateCreated >= Created && CurrentLength + bytes.Length == ExpectedLength;
        }

        public bool IsExpired(int expirationPeriodMs)
        {
            return (DateTime.Now - Created).TotalMilliseconds > expirationPeriodMs;
        }

        /// <summary>
        /// Deserialises the bytes after the header once ExpectedLength bytes are in; false while they
        /// are not, or when they are no T.
        /// </summary>
        public bool TryParse(int headerSize, out T result)
        {
            result = default(T);
            if (CurrentLength < ExpectedLength || ExpectedLength < headerSize)
                return false;

            try
            {
                using (var stream = new MemoryStream(_bytes.ToArray(), headerSize, ExpectedLength - headerSize))
                {
                    result = ProtoBuf.Serializer.Deserialize<T>(stream);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return result != null;
        }
    }
}
