using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Registers what the program reads from the database: the players and their base stats
    /// (loading in the background), the colour markers, the regular/fish helper, the notes,
    /// the tournaments and the database dialog.
    /// </summary>
    public class DatabaseModule
    {
        public void Initialize()
        {
            var playersRepository = new PlayersRepository();
            playersRepository.LoadAsync();
            Workflow.RegisterInstance(playersRepository);
            var baseStatsRepository = new PlayersBaseStatsRepository();
            baseStatsRepository.LoadAsync();
            Workflow.RegisterInstance(baseStatsRepository);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            Workflow.RegisterInstance(new PlayerNotesProvider());
            Workflow.RegisterInstance(new AliasNotesProvider());
            Workflow.RegisterInstance(new TournamentInfoRepository());
            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
        }
    }
}
