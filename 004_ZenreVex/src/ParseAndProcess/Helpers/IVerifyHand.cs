namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// One check of a processed hand; throws InvalidHandDataException when the hand fails it.
    /// </summary>
    public interface IVerifyHand
    {
        void Verify(Hand hand);
    }
}
