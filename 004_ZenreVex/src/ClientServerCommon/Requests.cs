using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// A request to the licence and version server, answered by a TAnswer.
    /// </summary>
    public interface IRequest<TAnswer>
    {
    }

    /// <summary>
    /// What goes over the wire: the session given by the key answer, the request's type name and
    /// the request itself (protobuf). Each message is length-prefixed.
    /// </summary>
    [ProtoContract]
    public class RequestMessage
    {
        [ProtoMember(1)]
        public string SessionId;

        [ProtoMember(2)]
        public string Type;

        [ProtoMember(3)]
        public byte[] Body;
    }

    /// <summary>
    /// Opens a session: the client's public RSA key, with which the server encrypts its answers.
    /// </summary>
    [ProtoContract]
    public class KeyRequest : IRequest<KeyAnswer>
    {
        [ProtoMember(1)]
        public string PublicKeyXml;
    }

    [ProtoContract]
    public class KeyAnswer
    {
        [ProtoMember(1)]
        public string SessionId;
    }

    [ProtoContract]
    public class VersionInfoRequest : IRequest<VersionInfoAnswer>
    {
        [ProtoMember(1)]
        public string CurrentClientVersion;
    }

    /// <summary>
    /// The server's view of the client's version: whether it is still supported, whether an
    /// update is required, the current version and the program's external links by name.
    /// </summary>
    [ProtoContract]
    public class VersionInfoAnswer
    {
        [ProtoMember(1)]
        public bool IsUnsupported;

        [ProtoMember(2)]
        public bool IsRequired;

        [ProtoMember(3)]
        public string CurrentVersion;

        [ProtoMember(4)]
        public Dictionary<string, string> Links = new Dictionary<string, string>();
    }

    [ProtoContract]
    public class TrialInfoRequest : IRequest<TrialInfoAnswer>
    {
    }

    [ProtoContract]
    public class LicenseInfoRequest : IRequest<LicenseInfoAnswer>
    {
    }

    [ProtoContract]
    public class PokerMasterLicenseRequest : IRequest<PokerMasterLicenseAnswer>
    {
    }
}
