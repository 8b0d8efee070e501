using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    // The buttons of the editor's add-items toolbar, each dragged onto a stat page to add its item.

    public class AddNotesContainerButtonViewModel : ObservableObject
    {
    }

    public class AddHandsContainerButtonViewModel : ObservableObject
    {
    }

    public class AddPreflopDiagramButtonViewModel : ObservableObject
    {
    }

    public class AddTabsButtonViewModel : ObservableObject
    {
    }

    public class AddPostflopDiagramButtonViewModel : ObservableObject
    {
    }
}
