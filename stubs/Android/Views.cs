// Stand-in of the Android platform (views, widgets, adapters, layout inflation, toasts, graphics, log)
// for running the app on a console device. Not the real Android: views only hold their state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public bool Enabled { get; set; } = true;

        public event EventHandler Click;

        /// <summary>A tap: raises Click only when the view is enabled; true if a handler ran.</summary>
        public virtual bool PerformClick()
        {
            var handler = Click;
            // On a disabled view, Android's PerformClick still calls the click listener. Here a
            // disabled view runs no handler and returns false.
            if (!Enabled || handler == null) return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        /// <summary>This view or its first descendant (depth first) with that id, or null.</summary>
        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public void AddView(View child) => Children.Add(child);

        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var child in Children)
            {
                var found = child.Find(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    /// <summary>Builds views from Resources/layout/NAME.xml: tag = view class, android:id, android:text, android:enabled.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> ViewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => t.IsPublic && !t.IsAbstract && typeof(View).IsAssignableFrom(t)).ToDictionary(t => t.Name);
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Resources.App.GetLayout(resource).Root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            string tag = element.Name.LocalName;
            tag = tag.Substring(tag.LastIndexOf('.') + 1);
            // A tag that names no known view class becomes a ViewGroup if it has child elements,
            // or a plain View if not; Android's inflater throws on such a tag.
            if (!ViewTypes.TryGetValue(tag, out var type)) type = element.HasElements ? typeof(ViewGroup) : typeof(View);
            var view = (View)Activator.CreateInstance(type, context);

            string id = (string)element.Attribute(Resources.Attr("id"));
            if (id != null)
            {
                int value = Resources.App.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", null);
                view.Id = value != 0 ? value : View.NoId;
            }
            if (view is TextView textView && element.Attribute(Resources.Attr("text")) is XAttribute text)
                textView.Text = Resources.App.ResolveText(text.Value);
            if ((string)element.Attribute(Resources.Attr("enabled")) == "false") view.Enabled = false;
            if (view is ViewGroup group && !(view is AdapterView))
                foreach (var child in element.Elements()) group.AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public string Text { get => text; set => text = value ?? ""; }

        /// <summary>
        /// The typeface and text size are dropped here; Android applies them to the drawn text.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        /// <summary>Setting a new value raises CheckedChange.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A tap on an enabled one toggles Checked, then raises Click.</summary>
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Checked = !Checked;
            base.PerformClick();
            // This returns true even when no Click handler ran, unlike Android, which returns
            // whether a listener handled the click.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>The URI of the image the image loader was asked to show here.</summary>
        public string ImageUri { get; set; }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        BaseAdapter adapter;

        protected AdapterView(Context context) : base(context) { }

        /// <summary>Setting it builds one row per position through the adapter's GetView; the rows are the children.</summary>
        public virtual BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                Children.Clear();
                // Every row is built at once with a null convertView, while Android's list views
                // create rows only for the positions on screen.
                for (int i = 0; value != null && i < value.Count; i++) Children.Add(value.GetView(i, null, this));
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            var handler = ItemClick;
            if (handler == null) return false;
            handler(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }

        public string Prompt { get; set; }
        public int SelectedItemPosition { get; private set; } = InvalidPosition;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? Adapter.GetItem(SelectedItemPosition) : null;

        /// <summary>A new adapter selects position 0 when it has items.</summary>
        public override BaseAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : InvalidPosition;
            }
        }

        public void SetSelection(int position)
        {
            if (Adapter != null && position >= 0 && position < Adapter.Count) SelectedItemPosition = position;
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    /// <summary>Rows are TextViews showing each item's ToString().</summary>
    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly Context context;
        readonly IList<T> items;

        /// <summary>
        /// The resource id is ignored, so rows are always plain TextViews rather than views
        /// inflated from that layout.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            items = objects;
        }

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position]?.ToString();
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            new TextView(context) { Text = items[position]?.ToString() };
    }

    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        internal static readonly List<string> shown = new List<string>();

        Toast(string text) { Text = text; }

        /// <summary>The text of every toast shown, in order (for the host).</summary>
        public static IReadOnlyList<string> Shown => shown.ToArray();

        public string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public void Show() => shown.Add(Text);
    }
}

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object { }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Bitmap : Java.Lang.Object { }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id) { res.GetResourceEntryName(id); return new Bitmap(); }
    }
}

namespace Android.Graphics.Drawables
{
    // Named by the app's usings only; a namespace needs a type to exist.
    internal static class Placeholder { }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0 }

    /// <summary>Logging goes nowhere on the console device.</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => 0;
    }
}
