// Stand-in for the Android project's MainActivity: what Forms.Init and LoadApplication do, on the
// host's own main thread.
using System;
using System.Globalization;
using System.Threading;
using branoria;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public class MainActivity
    {
        public App App { get; private set; }

        public TextRenderer Renderer { get; private set; }

        /// <summary>
        /// Starts the app on the calling thread, which becomes its main thread. App.OnStart opens
        /// the database in the personal folder.
        /// </summary>
        public void OnCreate()
        {
            // The store's prices are in dollars, as the Play Store answers this device.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            var mainThread = new MainThread();
            SynchronizationContext.SetSynchronizationContext(mainThread);

            Device.PlatformServices = new PlatformServices(mainThread);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IInAppBilling, PlayStoreBilling>();
            Forms.Init(new Android.Content.Context("gsa.Android"));
            // Android gives every app its personal folder; here it is $HOME/Documents.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

            App = new App();
            Renderer = new TextRenderer(App, mainThread);
            App.SendStart();
            Renderer.Settle();
        }
    }
}
