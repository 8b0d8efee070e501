using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that can be dragged as any of several objects; a drop target takes the
    /// first it accepts.
    /// </summary>
    public interface IMultipleDragSource
    {
        List<object> GetDragDatas();
    }
}
