using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Finds the window of the table a hand was played at; zero when it is not open.
    /// </summary>
    public interface IFindTable
    {
        IntPtr FindTable(Hand hand);
    }
}
