using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The registered entity repositories by name.
    /// </summary>
    public static class RepositoriesContainer
    {
        public static Repository<PlayerAlias> PlayerAliases => Workflow.Get<Repository<PlayerAlias>>();
    }
}
