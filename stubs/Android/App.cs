// Stand-in of the Android platform (Android.App: activities, the main thread, dialogs) for running
// the app on a console device. Not the real Android: a small, plain imitation of what the app calls.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The application-wide context.</summary>
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        /// <summary>The root view set by SetContentView (for the host).</summary>
        public View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformResume() => OnResume();

        public void SetContentView(int layoutResID) => ContentView = new LayoutInflater(this).Inflate(layoutResID, null, false);
        public void SetContentView(View view) => ContentView = view;

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        /// <summary>Removes the activity from the back stack; the one below, if this was on top, resumes.</summary>
        public void Finish()
        {
            var stack = Instrumentation.Stack;
            int index = stack.IndexOf(this);
            if (IsFinishing || index < 0) return;
            IsFinishing = true;
            stack.RemoveAt(index);
            Dialog.DismissAllOf(this);
            if (index == stack.Count && stack.Count > 0) stack[stack.Count - 1].PerformResume();
        }

        /// <summary>Replaces this activity, at its place in the back stack, by a new instance with the same
        /// Intent, after the current callback (as on Android).</summary>
        public void Recreate()
        {
            MainLoop.Instance.Post(_ =>
            {
                var stack = Instrumentation.Stack;
                int index = stack.IndexOf(this);
                if (index < 0) return;
                var fresh = (Activity)Activator.CreateInstance(GetType());
                fresh.Intent = Intent;
                stack[index] = fresh;
                IsFinishing = true;
                Dialog.DismissAllOf(this);
                fresh.PerformCreate();
                fresh.PerformResume();
            }, null);
        }
    }

    /// <summary>The host's handle on the device: runs code on the main thread and waits until the app is idle.</summary>
    public static class Instrumentation
    {
        internal static readonly List<Activity> Stack = new List<Activity>();

        /// <summary>How long RunOnMainSync waits for the app to become idle.</summary>
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Top of the back stack, null if none.</summary>
        public static Activity CurrentActivity => Stack.Count == 0 ? null : Stack[Stack.Count - 1];

        /// <summary>The back stack, bottom first.</summary>
        public static IReadOnlyList<Activity> BackStack => Stack.ToArray();

        /// <summary>Runs the action on the main thread, then waits until no async void operation is
        /// outstanding and nothing is queued. Rethrows what the action or a queued callback threw.</summary>
        public static void RunOnMainSync(Action action)
        {
            var loop = MainLoop.Instance;
            if (loop.IsMainThread) { action(); return; }
            loop.Post(_ => action(), null);
            loop.WaitIdle(Timeout);
            var errors = loop.TakeErrors();
            if (errors.Count == 1) ExceptionDispatchInfo.Capture(errors[0]).Throw();
            if (errors.Count > 1) throw new AggregateException(errors);
        }

        /// <summary>Starts the activity as StartActivity does and returns the activity then on top.</summary>
        public static Activity StartActivitySync(Intent intent)
        {
            RunOnMainSync(() => Start(intent));
            return CurrentActivity;
        }

        /// <summary>The back key: finishes the top activity and resumes the one below.</summary>
        public static void Back() => RunOnMainSync(() => CurrentActivity?.Finish());

        /// <summary>Clears the back stack, toasts, open dialogs, notifications, channels and enqueued work.</summary>
        public static void Reset()
        {
            MainLoop.Instance.Send(_ =>
            {
                Stack.Clear();
                Android.Widget.Toast.shown.Clear();
                Dialog.open.Clear();
                NotificationManager.posted.Clear();
                NotificationManager.channels.Clear();
                AndroidX.Work.WorkManager.enqueued.Clear();
            }, null);
            MainLoop.Instance.TakeErrors();
        }

        internal static void Start(Intent intent)
        {
            Content.Res.Resources.NoteAppAssembly(intent.ActivityType.Assembly);
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            activity.Intent = intent;
            Stack.Add(activity);
            try { activity.PerformCreate(); }
            catch { Stack.Remove(activity); throw; }
            activity.PerformResume();
        }
    }

    /// <summary>The main thread: one dedicated thread running posted callbacks in order.</summary>
    internal sealed class MainLoop : SynchronizationContext
    {
        internal static readonly MainLoop Instance = new MainLoop();
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<Exception> errors = new List<Exception>();
        readonly Thread thread;
        int outstanding;
        bool running;

        MainLoop()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        internal bool IsMainThread => Thread.CurrentThread == thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate) { queue.Enqueue((d, state)); Monitor.PulseAll(gate); }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override void OperationStarted() { lock (gate) outstanding++; }

        public override void OperationCompleted()
        {
            lock (gate) { outstanding--; Monitor.PulseAll(gate); }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (gate)
                {
                    while (queue.Count == 0) Monitor.Wait(gate);
                    item = queue.Dequeue();
                    running = true;
                }
                try { item.Callback(item.State); }
                catch (Exception e) { lock (gate) errors.Add(e); }
                finally { lock (gate) { running = false; Monitor.PulseAll(gate); } }
            }
        }

        internal void WaitIdle(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            lock (gate)
            {
                while (queue.Count > 0 || running || outstanding > 0)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException($"the main thread was not idle after {timeout.TotalSeconds} s ({outstanding} async operations outstanding, {queue.Count} callbacks queued)");
                    Monitor.Wait(gate, left);
                }
            }
        }

        internal List<Exception> TakeErrors()
        {
            lock (gate) { var taken = new List<Exception>(errors); errors.Clear(); return taken; }
        }
    }

    /// <summary>A dialog window; the open ones are listed for the host.</summary>
    public class Dialog : Java.Lang.Object
    {
        internal static readonly List<Dialog> open = new List<Dialog>();
        readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler, int Which)> buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

        public Dialog(Context context) { Context = context; }

        /// <summary>The dialogs now showing, oldest first.</summary>
        public static IReadOnlyList<Dialog> OpenDialogs => open.ToArray();

        public Context Context { get; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool IsShowing { get; private set; }
        public IReadOnlyList<string> Buttons => buttons.ConvertAll(b => b.Text);

        internal void AddButton(string text, EventHandler<DialogClickEventArgs> handler, int which) => buttons.Add((text, handler, which));

        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            open.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            open.Remove(this);
        }

        /// <summary>The host clicks the button with this text: its handler runs, then the dialog closes.</summary>
        public void ClickButton(string text)
        {
            var button = buttons.Find(b => b.Text == text);
            if (button.Text == null) throw new ArgumentException($"the dialog has no button \"{text}\"");
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
        }

        internal static void DismissAllOf(Context owner)
        {
            foreach (var dialog in open.ToArray())
                if (dialog.Context == owner) dialog.Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(text, handler, -3);
                return this;
            }

            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
