using Common;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A search box: typing text starts a search and hands each new text to the observer; an empty
    /// text ends the search.
    /// </summary>
    public class SearchBoxViewModel : ObservableObject
    {
        private readonly ISearchBoxObserver _observer;
        private string _searchedText;

        public SearchBoxViewModel(ISearchBoxObserver observer)
        {
            _observer = observer;
        }

        public string SearchedText
        {
            get { return _searchedText; }
            set
            {
                if (_searchedText == value)
                    return;

                bool wasSearching = !string.IsNullOrEmpty(_searchedText);
                _searchedText = value;
                RaisePropertyChanged(nameof(SearchedText));

                if (string.IsNullOrEmpty(value))
                {
                    if (wasSearching)
                        _observer.OnSearchCompleted();
                    return;
                }

                if (!wasSearching)
                    _observer.OnSearchStarted();
                _observer.OnSearchedTextChanged(value);
            }
        }
    }
}
