namespace Common
{
    /// <summary>
    /// Where ExpanderStateSaver keeps an expander's open state.
    /// </summary>
    public interface IExpanderStateConfig
    {
        bool IsExpanded { get; set; }

        void Save();
    }
}
