namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Told by a SearchBoxViewModel when a search starts, when its text changes and when it ends.
    /// </summary>
    public interface ISearchBoxObserver
    {
        void OnSearchStarted();

        void OnSearchCompleted();

        void OnSearchedTextChanged(string searchedText);
    }
}
