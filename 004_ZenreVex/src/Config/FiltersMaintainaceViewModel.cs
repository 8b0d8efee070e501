using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The filters part of the maintenance page. No file calls anything of it, so it holds no
    /// members yet.
    /// </summary>
    public class FiltersMaintainaceViewModel : ObservableObject
    {
    }
}
