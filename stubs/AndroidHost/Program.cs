// The host's start: the app's screen as text, driven by commands read from standard input.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            var activity = new MainActivity();
            activity.OnCreate();
            TextRenderer renderer = activity.Renderer;
            Console.WriteLine(TextRenderer.Help);
            Console.Write(renderer.Render());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    if (!renderer.Execute(line))
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    // A mistyped command gets its message; a fault of the app its whole trace.
                    Console.WriteLine("error: " + (e is ArgumentException ? e.Message : e.ToString()));
                }
                Console.Write(renderer.Render());
            }
            renderer.Execute("quit");
        }
    }
}
