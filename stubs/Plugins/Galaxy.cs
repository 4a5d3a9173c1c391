// Stand-in for the GOG Galaxy SDK (Galaxy.Api): there is no Galaxy client here, so sign-in is
// always refused and the stats calls have no client to reach.
namespace Galaxy.Api
{
    public interface IUser
    {
        bool SignedIn();
        void SignInGalaxy(bool requireOnline);
    }

    public interface IUserStatsAndAchievementsRetrieveListener
    {
        void OnUserStatsAndAchievementsRetrieveSuccess();
    }

    public interface IStats
    {
        void RequestUserStatsAndAchievements(IUserStatsAndAchievementsRetrieveListener listener);
        void SetAchievement(string name);
        void StoreStatsAndAchievements();
    }

    public static class GalaxyInstance
    {
        class NoClient : IUser, IStats
        {
            public bool SignedIn() => false;
            public void SignInGalaxy(bool requireOnline) { }
            public void RequestUserStatsAndAchievements(IUserStatsAndAchievementsRetrieveListener listener) { }
            public void SetAchievement(string name) { }
            public void StoreStatsAndAchievements() { }
        }
        static readonly NoClient client = new NoClient();
        public static IUser User() => client;
        public static IStats Stats() => client;
    }
}
