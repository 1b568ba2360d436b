// Stand-in for Xamarin.Forms' Android renderer: it shows the page on top of the navigation stack
// as text, numbers what can be acted on, and acts on it as a tap on the device would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using CocosSharp;
using CocosSharp.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public class TextRenderer : IDisposable
    {
        public const string Help = "commands: tap N, set N TEXT, toggle N, menu N ACTION, back, yes, no, quit";

        readonly Application app;
        readonly MainThread mainThread;
        readonly Queue<AlertArguments> alerts = new Queue<AlertArguments>();
        readonly List<Target> targets = new List<Target>();
        readonly ConditionalWeakTable<CocosSharpView, CCGameView> gameViews = new ConditionalWeakTable<CocosSharpView, CCGameView>();
        Page shownPage;

        public TextRenderer(Application app, MainThread mainThread)
        {
            this.app = app;
            this.mainThread = mainThread;
            // Alerts sent through MessagingCenter are queued here and answered by the yes and no
            // commands, unlike Android's platform, which shows each as a dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => alerts.Enqueue(args));
        }

        public Page TopPage
        {
            get { return ((NavigationPage)app.MainPage).CurrentPage; }
        }

        public AlertArguments Alert
        {
            get { return alerts.Count > 0 ? alerts.Peek() : null; }
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
        }

        /// <summary>
        /// Lets the last step's work finish (posted work, awaited tasks and pushes), then sends
        /// Disappearing and Appearing if another page came on top, until nothing changes or an
        /// alert waits for an answer.
        /// </summary>
        public void Settle()
        {
            // Whoever calls, the work runs on the app's main thread.
            SynchronizationContext.SetSynchronizationContext(mainThread);
            while (true)
            {
                mainThread.RunUntilIdle(() =>
                {
                    EnablePlatform();
                    return alerts.Count > 0;
                });
                Page top = TopPage;
                if (alerts.Count > 0 || top == shownPage)
                {
                    return;
                }
                shownPage?.SendDisappearing();
                shownPage = top;
                EnablePlatform();
                top.SendAppearing();
            }
        }

        /// <summary>
        /// Pages wait with their alerts until the platform has taken them on.
        /// </summary>
        void EnablePlatform()
        {
            var navigation = (NavigationPage)app.MainPage;
            ((IVisualElementController)navigation).IsPlatformEnabled = true;
            foreach (Page page in navigation.Navigation.NavigationStack)
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
            }
        }

        /// <summary>
        /// Runs one command on the numbers of the last Render. Returns false after quit.
        /// </summary>
        public bool Execute(string line)
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0].ToLowerInvariant();
            if (alerts.Count > 0 && command != "yes" && command != "no" && command != "quit")
            {
                throw new ArgumentException("An alert waits for yes or no.");
            }
            switch (command)
            {
                case "tap":
                    Find(words, t => t.Tap).Tap();
                    break;
                case "set":
                    Find(words, t => t.Set).Set(words.Length > 2 ? words[2] : string.Empty);
                    break;
                case "toggle":
                    Find(words, t => t.Toggle).Toggle();
                    break;
                case "menu":
                    Cell cell = Find(words, t => t.Cell).Cell;
                    // Context actions are chosen by their text here, case ignored; on Android they
                    // appear on a long press of the cell.
                    MenuItem item = cell.ContextActions.First(x => string.Equals(x.Text, words.Length > 2 ? words[2] : null, StringComparison.OrdinalIgnoreCase));
                    ((IMenuItemController)item).Activate();
                    break;
                case "back":
                    app.MainPage.SendBackButtonPressed();
                    break;
                case "yes":
                case "no":
                    if (alerts.Count == 0)
                    {
                        throw new ArgumentException("No alert waits for an answer.");
                    }
                    AlertArguments alert = alerts.Dequeue();
                    // An alert with one button answers false whatever is typed, as its one
                    // button is Cancel.
                    alert.SetResult(command == "yes" && alert.Accept != null);
                    break;
                case "quit":
                    app.SendSleep();
                    Dispose();
                    return false;
                default:
                    throw new ArgumentException("Unknown command. " + Help);
            }
            Settle();
            return true;
        }

        Target Find(string[] words, Func<Target, object> part)
        {
            if (words.Length < 2 || !int.TryParse(words[1], out int number) || number < 1 || number > targets.Count)
            {
                throw new ArgumentException("No item numbered " + (words.Length > 1 ? words[1] : "") + " on this screen.");
            }
            Target target = targets[number - 1];
            if (part(target) == null)
            {
                throw new ArgumentException("Item " + number + " cannot do " + words[0] + ".");
            }
            return target;
        }

        /// <summary>
        /// The page on top as text: its title, its toolbar items and what is visible on it, each
        /// thing that can be acted on with its number.
        /// </summary>
        public string Render()
        {
            targets.Clear();
            var text = new StringBuilder();
            Page page = TopPage;
            text.AppendLine("== " + page.Title + " ==");
            if (page.ToolbarItems.Count > 0)
            {
                var items = page.ToolbarItems.Select(item => Number(new Target { Tap = () => ((IMenuItemController)item).Activate() })
                    + (item.Text ?? (item.IconImageSource as FileImageSource)?.File));
                text.AppendLine("toolbar: " + string.Join("  ", items));
            }
            foreach (string line in Lines(page is ContentPage content ? content.Content : null, true))
            {
                text.AppendLine(line);
            }
            AlertArguments alert = Alert;
            if (alert != null)
            {
                string buttons = alert.Accept == null ? alert.Cancel : alert.Accept + " (yes) / " + alert.Cancel + " (no)";
                text.AppendLine("ALERT " + alert.Title + ": " + alert.Message + " [" + buttons + "]");
            }
            return text.ToString();
        }

        string Number(Target target)
        {
            targets.Add(target);
            return "[" + targets.Count + "] ";
        }

        List<string> Lines(Element element, bool enabled)
        {
            var lines = new List<string>();
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                {
                    return lines;
                }
                enabled = enabled && visual.IsEnabled;
            }
            // Only the view types listed here are shown; any other view, such as an Image or a
            // Picker, gives no lines and cannot be acted on, while the Android renderer draws
            // every view.
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        lines.Add(label.Text);
                    }
                    break;
                case Button button:
                    lines.Add(enabled ? Number(new Target { Tap = () => ((IButtonController)button).SendClicked() }) + button.Text : "(" + button.Text + ")");
                    break;
                case SearchBar search:
                    lines.Add(Number(new Target { Set = value => search.Text = value }) + "search: " + search.Text);
                    break;
                case Entry entry:
                    lines.Add(enabled && !entry.IsReadOnly ? Number(new Target { Set = value => entry.Text = value }) + "entry: " + entry.Text : "(entry: " + entry.Text + ")");
                    break;
                case Switch toggle:
                    string state = toggle.IsToggled ? "on" : "off";
                    lines.Add(enabled ? Number(new Target { Toggle = () => toggle.IsToggled = !toggle.IsToggled }) + "switch: " + state : "(switch: " + state + ")");
                    break;
                case TableView table:
                    ITableModel model = ((ITableViewController)table).Model;
                    foreach (TableSection section in table.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title))
                        {
                            lines.Add("-- " + section.Title + " --");
                        }
                        foreach (Cell cell in section)
                        {
                            lines.AddRange(CellLines(cell, new Target { Tap = () => model.RowSelected(cell), Cell = cell }));
                        }
                    }
                    break;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        int row = i;
                        Cell cell = cells[row];
                        lines.AddRange(CellLines(cell, new Target { Tap = () => ((IListViewController)list).NotifyRowTapped(row, cell), Cell = cell }));
                    }
                    break;
                case CocosSharpView cocos:
                    lines.AddRange(SceneLines(cocos));
                    break;
                case ContentView contentView:
                    lines.AddRange(Lines(contentView.Content, enabled));
                    break;
                case ScrollView scroll:
                    lines.AddRange(Lines(scroll.Content, enabled));
                    break;
                case Layout<View> layout:
                    var children = layout.Children.Select(child => Lines(child, enabled)).Where(x => x.Count > 0).ToList();
                    // A Grid or a horizontal StackLayout whose children each give one line is
                    // joined into one line with two spaces between, in place of the device's
                    // measured layout.
                    bool oneLine = layout is Grid || (layout is StackLayout stack && stack.Orientation == StackOrientation.Horizontal);
                    if (oneLine && children.All(x => x.Count == 1))
                    {
                        lines.Add(string.Join("  ", children.Select(x => x[0])));
                    }
                    else
                    {
                        lines.AddRange(children.SelectMany(x => x));
                    }
                    break;
            }
            return lines;
        }

        /// <summary>
        /// A table or list cell; target taps it, and its context actions are listed after it.
        /// </summary>
        List<string> CellLines(Cell cell, Target target)
        {
            var lines = new List<string>();
            string actions = cell.ContextActions.Count > 0 ? "  {" + string.Join(", ", cell.ContextActions.Select(x => x.Text)) + "}" : string.Empty;
            switch (cell)
            {
                case TextCell textCell:
                    string detail = string.IsNullOrEmpty(textCell.Detail) ? string.Empty : " | " + textCell.Detail;
                    lines.Add(Number(target) + textCell.Text + detail + actions);
                    break;
                case EntryCell entryCell:
                    lines.Add(Number(new Target { Set = value => entryCell.Text = value }) + entryCell.Label + " " + entryCell.Text);
                    break;
                case SwitchCell switchCell:
                    lines.Add(Number(new Target { Toggle = () => switchCell.On = !switchCell.On }) + switchCell.Text + ": " + (switchCell.On ? "on" : "off"));
                    break;
                case ViewCell viewCell:
                    string number = Number(target);
                    List<string> inner = Lines(viewCell.View, cell.IsEnabled);
                    lines.Add(number + inner.FirstOrDefault() + actions);
                    lines.AddRange(inner.Skip(1).Select(x => "    " + x));
                    break;
            }
            return lines;
        }

        /// <summary>
        /// As CocosSharp's Forms renderer does, the view gets its CCGameView when first shown; the
        /// running scene's labels are shown in rows, top to bottom.
        /// </summary>
        List<string> SceneLines(CocosSharpView view)
        {
            if (!gameViews.TryGetValue(view, out CCGameView gameView))
            {
                // This CCGameView draws nothing; only the labels found under its running scene are
                // shown.
                gameView = new CCGameView();
                gameViews.Add(view, gameView);
                view.ViewCreated?.Invoke(gameView, EventArgs.Empty);
            }
            var labels = new List<CCLabel>();
            var nodes = new Stack<CCNode>();
            if (gameView.RunningScene != null)
            {
                nodes.Push(gameView.RunningScene);
            }
            while (nodes.Count > 0)
            {
                CCNode node = nodes.Pop();
                if (node is CCLabel label)
                {
                    labels.Add(label);
                }
                foreach (CCNode child in node.Children)
                {
                    nodes.Push(child);
                }
            }
            // Labels are grouped by exact Y, so each row of a scene becomes one line, top row
            // first, with texts padded to eight characters in place of their drawn positions.
            return labels.GroupBy(x => x.Position.Y).OrderByDescending(x => x.Key)
                .Select(row => string.Join(" ", row.OrderBy(x => x.Position.X).Select(x => x.Text.PadRight(8)))).ToList();
        }

        /// <summary>
        /// One numbered thing and what it can do.
        /// </summary>
        class Target
        {
            public Action Tap;
            public Action<string> Set;
            public Action Toggle;
            public Cell Cell;
        }
    }
}
