// Stand-in of the Android platform (notifications, pending intents, ringtones, audio attributes) for
// running the app on a console device. Not the real Android: posted notifications are kept in a list.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Media;

namespace Android.App
{
    public enum NotificationImportance { High = 4 }

    public enum NotificationVisibility { Public = 1 }

    public enum PendingIntentFlags { UpdateCurrent = 0x08000000 }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly List<Notification> posted = new List<Notification>();
        internal static readonly List<NotificationChannel> channels = new List<NotificationChannel>();

        /// <summary>Every notification posted, in order (for the host); each knows its Id.</summary>
        public static IReadOnlyList<Notification> Posted => posted.ToArray();

        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public NotificationChannel GetNotificationChannel(string channelId) => channels.Find(c => c.Id == channelId);

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // When a channel with that id already exists, the new one is ignored here, so its name
            // never changes; Android updates the existing channel's name instead.
            if (GetNotificationChannel(channel.Id) == null) channels.Add(channel);
        }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            // Each call appends, so posting the same id twice leaves both in Posted, while Android
            // replaces the shown notification.
            posted.Add(notification);
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id; Name = name; Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }

        public void EnableVibration(bool vibration) { }
        public void EnableLights(bool lights) { }
        public void SetSound(Android.Net.Uri sound, AudioAttributes audioAttributes) { }
    }

    public class Notification : Java.Lang.Object
    {
        /// <summary>The id it was posted with.</summary>
        public int Id { get; internal set; }
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { notification.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Notification Build() => notification;
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Context context;

        PendingIntent(Context context, Intent[] intents) { this.context = context; Intents = intents; }

        public IReadOnlyList<Intent> Intents { get; }

        /// <summary>
        /// The requestCode and flags are ignored, so every call makes a new PendingIntent; Android
        /// reuses a matching one under UpdateCurrent.
        /// </summary>
        public static PendingIntent GetActivities(Context context, int requestCode, Intent[] intents, PendingIntentFlags flags) =>
            new PendingIntent(context, (Intent[])intents.Clone());

        /// <summary>Starts the activities in order (call it on the main thread, e.g. inside Instrumentation.RunOnMainSync).</summary>
        public void Send()
        {
            foreach (var intent in Intents) context.StartActivity(intent);
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public enum AudioUsageKind { Notification = 5 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => new Android.Net.Uri("content://settings/system/notification_sound");
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUsage(AudioUsageKind usage) => this;
            public AudioAttributes Build() => new AudioAttributes();
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        internal Uri(string text) { this.text = text; }

        public override string ToString() => text;
    }
}
