using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// A cell content that has a font.
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
    }

    /// <summary>
    /// A cell content whose font is its own or a template's.
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
    {
        TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }
    }
}
