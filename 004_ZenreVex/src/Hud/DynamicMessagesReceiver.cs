using System;
using ZenreVex.Common;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the side software's messages come in: each is parsed, held back while its game has
    /// not started, numbered and handed on as a sequence, with the actions held back for it.
    /// </summary>
    public class DynamicMessagesReceiver
    {
        private readonly Action<DynamicMessagesSequence> _onSequence;
        private readonly object _lock = new object();
        private int _indexOverall;

        public DynamicMessagesReceiver(Action<DynamicMessagesSequence> onSequence)
        {
            _onSequence = onSequence;
        }

        public void OnMessageReceived(string msg, SideSoftware sideSoftware)
        {
            DynamicMessagesSequence sequence;
            lock (_lock)
            {
                try
                {
                    var data = DynamicMessageParser.Parse(msg, sideSoftware);
                    if (!EarlyActionsManager.OnMessageReceived(data, out var earlyActions))
                        return;

                    sequence = new DynamicMessagesSequence(data, earlyActions, sideSoftware, ++_indexOverall,
                        DynamicMessagesIndexManager.GetIndexOnTable(data.TableHwnd));
                }
                catch (Exception ex)
                {
                    LogSessions.Hud.LogException("in DynamicMessagesReceiver.OnMessageReceived\n" + msg, ex);
                    return;
                }
            }

            _onSequence(sequence);
        }
    }
}
