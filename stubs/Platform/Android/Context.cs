// Stand-in for the Android platform (a device, not rebuilt here): the context and package
// manager that SettingsPage asks for the app's version. The package is an assembly of the running
// program, and its version is that assembly's own.
using System;
using System.Linq;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public Context(string packageName)
        {
            PackageName = packageName;
            PackageManager = new PackageManager();
        }

        public string PackageName { get; private set; }

        public PackageManager PackageManager { get; private set; }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == packageName);
            return new PackageInfo { VersionName = assembly.GetName().Version.ToString() };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}

namespace Xamarin.Forms
{
    /// <summary>
    /// Stand-in for the part of Xamarin.Forms' Android platform that holds the activity, which
    /// MainActivity hands to Forms.Init.
    /// </summary>
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Android.Content.Context activity)
        {
            Context = activity;
        }
    }
}
