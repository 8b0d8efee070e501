/*
 * Declares three empty Prism event types, each taking an object payload, which serve as separate
 * event aggregator channels.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterPacketBodyDecrypted : CompositePresentationEvent<Object>
    {
    }
    public class PokerMasterKeyNotFound : CompositePresentationEvent<object>
    {
    }
    public class PokerMasterLogin : CompositePresentationEvent<object>
    {
    }
}
