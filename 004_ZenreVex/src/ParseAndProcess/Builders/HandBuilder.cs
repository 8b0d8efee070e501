using System.Runtime.CompilerServices;
using Common;
using CalsaLia;
using ZenreVex.Common.Interfaces;
using ZenreVex.Common.Logger;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using ZenreVex.SiteDlls;
using Newtonsoft.Json;

namespace ZenreVex.ParseAndProcess.Builders
{
    public class HandBuilder
    {
    }
}
