using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Registers what the program reads from the database: the players' base stats (loading in
    /// the background), the colour markers, the regular/fish helper and the notes.
    /// </summary>
    public class DatabaseModule
    {
        public void Initialize()
        {
            var baseStatsRepository = new PlayersBaseStatsRepository();
            baseStatsRepository.LoadAsync();
            Workflow.RegisterInstance(baseStatsRepository);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            Workflow.RegisterInstance(new PlayerNotesProvider());
            Workflow.RegisterInstance(new AliasNotesProvider());
        }
    }
}
