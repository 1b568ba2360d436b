/*
 * Checks what a first start of the app does: the main menu lists its five entries, the seed tables
 * hold fixed counts with only Medal purchased, and the default Nassau types are stored; a second
 * start must add no rows.
 */
using System.Linq;
using Xunit;

namespace branoria.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartSeedsTheDatabaseOnceAndShowsTheMainMenu()
        {
            string screen = Screen;
            foreach (string item in new[] { "Settings", "Courses", "Players", "New Round", "Rounds" })
            {
                Assert.Contains("] " + item, screen);
            }

            var db = App.Context.Connection;
            Assert.Equal(6, db.Table<GamePurchaseStatus>().Count());
            Assert.Equal(new[] { "Medal" }, db.Table<GamePurchaseStatus>().Where(x => x.Purchased).ToList().Select(x => x.GameName));
            // The stored purchase flags and the app's game list must agree.
            Assert.Equal(new[] { "Medal" }, App.Games.Where(x => x.IsPurchased).Select(x => x.Name));
            Assert.Equal(5, db.Table<Player>().Count());
            Assert.Equal(10, db.Table<Course>().Count());
            Assert.Equal(180, db.Table<CourseHole>().Count());
            Assert.Equal("CloseoutMatch", db.Find<KVSettings>("IndividualNassauDefault").Value);
            Assert.Equal("FrontBackOverall", db.Find<KVSettings>("TeamNassauDefault").Value);

            // A second start on the same database seeds nothing again.
            new AndroidHost.MainActivity().OnCreate();
            // The counts are read again after the second start, so any re-seeding would show here.
            Assert.Equal(5, App.Context.Connection.Table<Player>().Count());
            Assert.Equal(6, App.Context.Connection.Table<GamePurchaseStatus>().Count());
        }
    }
}
