/*
 * Declares an empty public class with no fields, methods or behaviour.
 */
using System.Runtime.CompilerServices;
using Common;
using CalsaLia;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Newtonsoft.Json;

namespace ZenreVex.ParseAndProcess.Builders
{
    public class HandBuilder
    {
    }
}
