// Stand-in for the licence and version server (not the real one): it listens on 127.0.0.1 only,
// opens a session for each key request (checking the client's key), reports the client's running
// version as current and not required, and refuses every trial, licence and PokerMaster licence,
// whatever it is sent.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ClientServerCommon;
using ProtoBuf;
using ProtoBuf.Meta;

namespace LicenseServer
{
    public class LicenseServer
    {
        public const int DefaultPort = 7431;

        private readonly TcpListener _listener;

        public LicenseServer(int port = DefaultPort)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException || e is InvalidOperationException)
                {
                    return;
                }
                var _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var message = Serializer.DeserializeWithLengthPrefix<RequestMessage>(stream, PrefixStyle.Base128);
                    if (message == null)
                        return;

                    var answer = Answer(message);
                    Console.WriteLine($"{DateTime.Now:T} {message.Type} -> {answer?.GetType().Name ?? "closed"}");
                    if (answer != null)
                        RuntimeTypeModel.Default.SerializeWithLengthPrefix(stream, answer, answer.GetType(), PrefixStyle.Base128, 0);
                }
                catch (Exception e) when (e is IOException || e is ProtoException)
                {
                    Console.WriteLine($"{DateTime.Now:T} {e.Message}");
                }
            }
        }

        private object Answer(RequestMessage message)
        {
            switch (message.Type)
            {
                case nameof(KeyRequest):
                    // The key is read to check it; as nothing is ever granted, no answer is
                    // encrypted with it.
                    using (var key = new RSACryptoServiceProvider())
                        key.FromXmlString(Read<KeyRequest>(message).PublicKeyXml);
                    return new KeyAnswer { SessionId = Guid.NewGuid().ToString() };

                case nameof(VersionInfoRequest):
                    return new VersionInfoAnswer
                    {
                        IsUnsupported = false,
                        IsRequired = false,
                        CurrentVersion = Read<VersionInfoRequest>(message).CurrentClientVersion
                    };

                // Refusals: an answer with no body.
                case nameof(TrialInfoRequest):
                    return new TrialInfoAnswer();
                case nameof(LicenseInfoRequest):
                    return new LicenseInfoAnswer();
                case nameof(PokerMasterLicenseRequest):
                    return new PokerMasterLicenseAnswer();

                default:
                    return null;
            }
        }

        private static T Read<T>(RequestMessage message)
        {
            using (var stream = new MemoryStream(message.Body ?? new byte[0]))
                return (T)RuntimeTypeModel.Default.Deserialize(stream, null, typeof(T));
        }
    }

    public static class Program
    {
        /// <summary>
        /// LicenseServer.exe [port]: serves until Enter is pressed (or the process is ended).
        /// </summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : LicenseServer.DefaultPort;
            var server = new LicenseServer(port);
            server.Start();
            Console.WriteLine($"Licence server stand-in on 127.0.0.1:{port}; it refuses every licence and trial.");
            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);
            Console.ReadLine();
            server.Stop();
        }
    }
}
