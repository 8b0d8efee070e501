using Common;

namespace ZenreVex.PopupHudEditor;

/// <summary>
/// Объект, который можно клонировать методом масс-клон
/// </summary>
public interface IMassCloneable
{
    /// <summary>
    /// The clone is built from the dialog result and attached under the given parent.
    /// </summary>
    ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
}
