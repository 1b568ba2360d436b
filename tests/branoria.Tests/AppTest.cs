using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AndroidHost;
using branoria;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace branoria.Tests
{
    /// <summary>
    /// Starts the app as the host does, on a database of its own ($HOME in a new folder), and
    /// acts on its screens with the host's commands, finding items by their text.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly TextRenderer Host;
        readonly string home;

        protected AppTest()
        {
            home = Path.Combine(Path.GetTempPath(), "branoria-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            var activity = new MainActivity();
            activity.OnCreate();
            Host = activity.Renderer;
        }

        public void Dispose()
        {
            Host.Dispose();
            Directory.Delete(home, true);
        }

        protected string Screen
        {
            get { return Host.Render(); }
        }

        /// <summary>
        /// The number of the index-th item on the screen whose text starts with text.
        /// </summary>
        protected int Item(string text, int index = 0)
        {
            var items = Regex.Matches(Screen, @"\[(\d+)\] ([^\[\n]*)").Where(m => m.Groups[2].Value.StartsWith(text)).ToList();
            Assert.True(items.Count > index, "No item '" + text + "' on the screen:\n" + Host.Render());
            return int.Parse(items[index].Groups[1].Value);
        }

        protected void Do(string command)
        {
            Host.Execute(command);
        }

        protected void Tap(string text, int index = 0)
        {
            Do("tap " + Item(text, index));
        }

        protected void Set(string text, string value, int index = 0)
        {
            Do("set " + Item(text, index) + " " + value);
        }

        protected void Toggle(string text, int index = 0)
        {
            Do("toggle " + Item(text, index));
        }

        protected void Answer(bool yes)
        {
            Do(yes ? "yes" : "no");
        }

        /// <summary>
        /// From the main page, sets up a round on the course (and tee, when it has several) with
        /// the players, and opens the Games page.
        /// </summary>
        protected void StartRound(string course, string tee, params string[] players)
        {
            Tap("New Round");
            Tap("Select Course");
            Tap(course);
            if (tee != null)
            {
                Tap("Select Tee");
                Tap(tee);
            }
            foreach (string player in players)
            {
                Tap("Add Player");
                Tap(player);
            }
            Tap("Games");
        }

        /// <summary>
        /// Scores every hole of the round in play: par plus each player's strokes over par.
        /// </summary>
        protected void ScoreRound(params int[] overPar)
        {
            ScoreRound((hole, player) => overPar[player]);
        }

        /// <summary>
        /// Scores every hole of the round in play: par plus overPar(hole, player).
        /// </summary>
        protected void ScoreRound(Func<int, int, int> overPar)
        {
            RoundState round = App.ActiveRound;
            for (int hole = 0; hole < 18; hole++)
            {
                for (int player = 0; player < round.RoundPlayers.Count; player++)
                {
                    round.SetScore(hole, player, round.Pars[hole] + overPar(hole, player));
                }
            }
        }

        /// <summary>
        /// The test's own call that makes the store stand-in take payments.
        /// </summary>
        protected void StorePays()
        {
            ((PlayStoreBilling)DependencyService.Get<IInAppBilling>(DependencyFetchTarget.GlobalInstance)).AcceptPayments();
        }

        protected T Game<T>(string name) where T : IGame
        {
            return (T)App.Games.First(x => x.Name == name);
        }
    }
}
