// Stand-in for CocosSharp (a game engine, not rebuilt here): a scene graph with no renderer. Nodes
// keep their children and labels their text, so a host can show what a running scene holds.
using System;
using System.Collections.Generic;

namespace CocosSharp
{
    public struct CCSizeI
    {
        public CCSizeI(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width;
        public int Height;
    }

    public struct CCPoint
    {
        public CCPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X;
        public float Y;
    }

    public class CCNode
    {
        public CCNode()
        {
            Children = new List<CCNode>();
        }

        public List<CCNode> Children { get; private set; }

        public CCPoint Position { get; set; }

        public void AddChild(CCNode child)
        {
            Children.Add(child);
        }

        public void RemoveAllChildren()
        {
            Children.Clear();
        }
    }

    public class CCLabel : CCNode
    {
        public CCLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class CCScene : CCNode
    {
        /// <summary>
        /// A scene is made for the game view that will run it; nothing here draws, so it keeps none.
        /// </summary>
        public CCScene(CCGameView gameView)
        {
        }
    }

    public class CCGameView
    {
        public CCSizeI DesignResolution { get; set; }

        public CCScene RunningScene { get; private set; }

        public void RunWithScene(CCScene scene)
        {
            RunningScene = scene;
        }
    }
}

namespace CocosSharp.Forms
{
    /// <summary>
    /// The Xamarin.Forms view that hosts a game view. The platform's renderer makes the CCGameView
    /// and passes it to ViewCreated as the sender.
    /// </summary>
    public class CocosSharpView : Xamarin.Forms.View
    {
        public EventHandler ViewCreated { get; set; }
    }
}
