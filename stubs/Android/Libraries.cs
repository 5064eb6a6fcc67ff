// Stand-in of the Android-only libraries the app uses (AndroidX AppCompat and WorkManager, Google Mobile
// Ads, EDMTDialog, AndroidAboutPage, Universal Image Loader), for running the app on a console device.
// Not the real libraries: small, plain imitations of what the app calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
    }
}

namespace EDMTDialog
{
    /// <summary>Builds a loading dialog (an AppCompat AlertDialog whose Message is the text, if any).</summary>
    public class EDMTDialogBuilder : Java.Lang.Object
    {
        Context context;
        string message;

        public EDMTDialogBuilder SetContext(Context context) { this.context = context; return this; }
        public EDMTDialogBuilder SetMessage(string message) { this.message = message; return this; }
        /// <summary>
        /// The flag is ignored here, so the dialog records no cancelable setting, unlike
        /// EDMTDialog, which passes it to the dialog it builds.
        /// </summary>
        public EDMTDialogBuilder setCancelable(bool cancelable) => this;

        public AndroidX.AppCompat.App.AlertDialog Build() => new AndroidX.AppCompat.App.AlertDialog(context) { Message = message };
    }
}

namespace AndroidX.Work
{
    public class WorkerParameters : Java.Lang.Object { }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context context, WorkerParameters workerParams) { }

        public class Result : Java.Lang.Object
        {
            Result() { }

            public static Result InvokeSuccess() => new Success();
            public static Result InvokeFailure() => new Failure();

            public sealed class Success : Result { }
            public sealed class Failure : Result { }
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }

        public abstract Result DoWork();
    }

    public class PeriodicWorkRequest : Java.Lang.Object
    {
        PeriodicWorkRequest(Type workerType) { WorkerType = workerType; }

        public Type WorkerType { get; }

        public class Builder : Java.Lang.Object
        {
            readonly PeriodicWorkRequest request;

            Builder(PeriodicWorkRequest request) { this.request = request; }

            /// <summary>
            /// The repeat interval is ignored here. Enqueued work never runs on a schedule, only
            /// when RunEnqueuedWork is called, while WorkManager repeats it at that interval.
            /// </summary>
            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : Worker =>
                new Builder(new PeriodicWorkRequest(typeof(TWorker)));

            public PeriodicWorkRequest Build() => request;
        }
    }

    public enum ExistingPeriodicWorkPolicy { Keep, Replace }

    public class WorkManager : Java.Lang.Object
    {
        static readonly WorkManager instance = new WorkManager();
        internal static readonly List<(string Name, PeriodicWorkRequest Request)> enqueued = new List<(string, PeriodicWorkRequest)>();

        /// <summary>The unique periodic work enqueued, by name (for the host).</summary>
        public static IReadOnlyList<(string Name, PeriodicWorkRequest Request)> Enqueued => enqueued.ToArray();

        public static WorkManager GetInstance(Context context) => instance;

        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy existingPeriodicWorkPolicy, PeriodicWorkRequest request)
        {
            int index = enqueued.FindIndex(w => w.Name == uniqueWorkName);
            if (index < 0) enqueued.Add((uniqueWorkName, request));
            else if (existingPeriodicWorkPolicy == ExistingPeriodicWorkPolicy.Replace) enqueued[index] = (uniqueWorkName, request);
        }

        /// <summary>Runs every enqueued work once now: creates its worker with Application.Context and calls
        /// DoWork on a background thread, as WorkManager does, waiting for it. Returns the results in order.</summary>
        public static IReadOnlyList<ListenableWorker.Result> RunEnqueuedWork()
        {
            var results = new List<ListenableWorker.Result>();
            foreach (var (_, request) in enqueued.ToArray())
            {
                var worker = (Worker)Activator.CreateInstance(request.WorkerType, Application.Context, new WorkerParameters());
                results.Add(System.Threading.Tasks.Task.Run(worker.DoWork).GetAwaiter().GetResult());
            }
            return results;
        }
    }
}

namespace Android.Gms.Ads
{
    /// <summary>An ad banner that shows nothing; it records the requests loaded.</summary>
    public class AdView : View
    {
        readonly List<AdRequest> loaded = new List<AdRequest>();

        public AdView(Context context) : base(context) { }

        public IReadOnlyList<AdRequest> LoadedRequests => loaded.ToArray();

        public void LoadAd(AdRequest request) => loaded.Add(request);
    }

    public class AdRequest : Java.Lang.Object
    {
        AdRequest() { }

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }
}

namespace AndroidAboutPage
{
    public class Element : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public int IconDrawable { get; set; }
    }

    /// <summary>Builds an about page: Create() gives a LinearLayout with a text row per description, item, group and link.</summary>
    public class AboutPage : Java.Lang.Object
    {
        readonly Context context;
        readonly List<string> rows = new List<string>();

        public AboutPage(Context context) { this.context = context; }

        public AboutPage IsRtl(bool value) => this;
        /// <summary>
        /// The image is ignored in this stub, so the page has no header image, unlike the library,
        /// which shows it above the description.
        /// </summary>
        public AboutPage SetImage(int resource) => this;
        public AboutPage SetDescription(string description) => Row(description);
        public AboutPage AddItem(Element element) => Row(string.IsNullOrEmpty(element.Value) ? element.Title : $"{element.Title} ({element.Value})");
        public AboutPage AddGroup(string name) => Row(name);
        public AboutPage AddPlayStore(string id) => Row("Play Store: " + id);
        public AboutPage AddEmail(string email) => Row("Email: " + email);
        public AboutPage AddWebsite(string url, string title) => Row($"{title} - {url}");
        public AboutPage AddTwitter(string id) => Row("Twitter: " + id);
        public AboutPage AddInstagram(string id) => Row("Instagram: " + id);

        AboutPage Row(string text) { rows.Add(text); return this; }

        public View Create()
        {
            var page = new LinearLayout(context);
            foreach (var text in rows) page.AddView(new TextView(context) { Text = text });
            return page;
        }
    }
}

namespace UniversalImageLoader.Core
{
    using UniversalImageLoader.Core.Assist;
    using UniversalImageLoader.Core.Listener;

    /// <summary>Downloads nothing: DisplayImage sets the URI on the ImageView, and raises LoadingFailed for an empty one.</summary>
    public class ImageLoader : Java.Lang.Object
    {
        public static ImageLoader Instance { get; } = new ImageLoader();

        public event EventHandler<LoadingFailedEventArgs> LoadingFailed;

        /// <summary>
        /// The configuration is ignored here, and DisplayImage works without Init, unlike Universal
        /// Image Loader, which throws IllegalStateException when used before Init.
        /// </summary>
        public void Init(ImageLoaderConfiguration configuration) { }

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options)
        {
            imageView.ImageUri = uri;
            if (string.IsNullOrEmpty(uri))
                LoadingFailed?.Invoke(this, new LoadingFailedEventArgs(uri, imageView, new FailReason("empty image URI")));
        }
    }

    public class ImageLoaderConfiguration : Java.Lang.Object
    {
        public static ImageLoaderConfiguration CreateDefault(Context context) => new ImageLoaderConfiguration();
    }

    public class DisplayImageOptions : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// All three builder settings are dropped here, so DisplayImage behaves the same with
            /// any options.
            /// </summary>
            public Builder CacheInMemory(bool cacheInMemory) => this;
            public Builder ImageScaleType(Assist.ImageScaleType imageScaleType) => this;
            public Builder Displayer(Display.FadeInBitmapDisplayer displayer) => this;
            public DisplayImageOptions Build() => new DisplayImageOptions();
        }
    }
}

namespace UniversalImageLoader.Core.Display
{
    public class FadeInBitmapDisplayer : Java.Lang.Object
    {
        public FadeInBitmapDisplayer(int durationMillis) { }
    }
}

namespace UniversalImageLoader.Core.Assist
{
    public enum ImageScaleType { Exactly }

    public class FailReason : Java.Lang.Object
    {
        readonly string reason;

        internal FailReason(string reason) { this.reason = reason; }

        public override string ToString() => reason;
    }
}

namespace UniversalImageLoader.Core.Listener
{
    using Android.Views;
    using UniversalImageLoader.Core.Assist;

    public class LoadingFailedEventArgs : EventArgs
    {
        public LoadingFailedEventArgs(string imageUri, View view, FailReason failReason)
        {
            ImageUri = imageUri; View = view; FailReason = failReason;
        }

        public string ImageUri { get; }
        public View View { get; }
        public FailReason FailReason { get; }
    }
}
