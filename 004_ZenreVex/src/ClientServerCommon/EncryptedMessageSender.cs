using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex;
using ZenreVex.Common;

namespace ClientServerCommon
{
    /// <summary>
    /// The client of the licence and version server (ConfigServer gives its address). One TCP
    /// connection per request: a length-prefixed RequestMessage out, the length-prefixed answer
    /// back. The key request opens a session with a new RSA key, whose private half is the
    /// Decryptor of the server's encrypted answers.
    /// </summary>
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        private const int RetryDelayMs = 2000;
        private const int TimeoutMs = 15000;

        private string _sessionId;

        public RSACryptoServiceProvider Decryptor { get; private set; }

        public async Task RequestKeyUntilConnectedAsync(ILoadStatusObserver observer)
        {
            var key = new RSACryptoServiceProvider(2048);
            var answer = await RequestUntilConnectedAsync(new KeyRequest { PublicKeyXml = key.ToXmlString(false) }, observer);
            _sessionId = answer.SessionId;
            Decryptor = key;
        }

        /// <summary>
        /// Sends the request until the server answers. The observer is told once that the
        /// connection is lost, and again when it is back.
        /// </summary>
        public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequest<TAnswer> request, ILoadStatusObserver observer)
        {
            var isLost = false;
            while (true)
            {
                try
                {
                    var answer = await Task.Run(() => Request(request));
                    if (isLost)
                        observer.OnReconnected();
                    return answer;
                }
                catch (Exception e) when (e is SocketException || e is IOException)
                {
                    LogSessions.Main.LogWarning($"{request.GetType().Name}: {e.Message}");
                    if (!isLost)
                    {
                        isLost = true;
                        observer.OnConnectionLost();
                    }
                    await Task.Delay(RetryDelayMs);
                }
            }
        }

        private TAnswer Request<TAnswer>(IRequest<TAnswer> request)
        {
            using (var client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs })
            {
                client.Connect(ConfigServer.I.Host, ConfigServer.I.Port);
                var stream = client.GetStream();

                var body = new MemoryStream();
                RuntimeTypeModel.Default.Serialize(body, request);
                Serializer.SerializeWithLengthPrefix(stream, new RequestMessage { SessionId = _sessionId, Type = request.GetType().Name, Body = body.ToArray() }, PrefixStyle.Base128);

                var answer = RuntimeTypeModel.Default.DeserializeWithLengthPrefix(stream, null, typeof(TAnswer), PrefixStyle.Base128, 0);
                if (answer == null)
                    throw new IOException("The server closed the connection without an answer");
                return (TAnswer)answer;
            }
        }
    }
}
