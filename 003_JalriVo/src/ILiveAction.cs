namespace JalriVo {
    /// <summary>
    /// One entry of a hand's live stream: the start, a deal, an action, shown cards, the summary or the end.
    /// </summary>
    public interface ILiveAction {
        ILiveAction Clone();
    }

    public interface IVerifiableLiveAction : ILiveAction {
        /// <summary>
        /// Throws InvalidOperationException when the entry is not valid.
        /// </summary>
        void Verify();
    }
}
