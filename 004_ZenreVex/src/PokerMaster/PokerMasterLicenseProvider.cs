using ClientServerCommon;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// The PokerMaster add-on licence as the server answered it at start.
    /// </summary>
    public static class PokerMasterLicenseProvider
    {
        public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;
    }
}
