using Xamarin.Forms;

namespace branoria
{
    /// <summary>
    /// A side game. App.Games holds one of each; every game keeps its own tables and the matches
    /// of the round in play.
    /// </summary>
    public interface IGame
    {
        /// <summary>
        /// Must match the game's GamePurchaseStatus row.
        /// </summary>
        string Name { get; set; }
        bool LoadedOK { get; set; }
        bool IsPurchased { get; set; }

        string GetStatus();

        void InitDabaseTable();
        void DeleteDatabaseTable();
        void RemoveGameRecordForRound(int id);

        void InitNewGame(RoundState state);
        bool InitFromExistingRound(RoundState state);
        void Save();

        ContentPage GetDefaultSettingsPage();
        ContentPage GetGameSetupPage();
    }
}
