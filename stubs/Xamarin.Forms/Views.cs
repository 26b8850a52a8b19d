// Stand-in for Xamarin.Forms (views and layouts): only the members the app's code calls or its XAML sets.
// Layouts keep their children; list views build an item view per item from their template; events fire
// when the host (or a test) acts on the view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; }
        public ContentPropertyAttribute(string name) { Name = name; }
    }

    public sealed class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        public ElementCollection(Element owner) { this.owner = owner; }
        /// <summary>
        /// Only insertion sets the child's parent: a child put in through the indexer is not
        /// adopted, and a removed child keeps its Parent, whereas Xamarin.Forms clears the Parent
        /// of a child removed from a layout.
        /// </summary>
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner.Adopt(item); }
    }

    [ContentProperty("Children")]
    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
        public ElementCollection<View> Children { get; }
        protected Layout() { Children = new ElementCollection<View>(this); }
        public override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class Grid : Layout
    {
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public double ColumnSpacing { get; set; } = 6;
        public double RowSpacing { get; set; } = 6;
        static readonly ConditionalWeakTable<BindableObject, int[]> cells = new ConditionalWeakTable<BindableObject, int[]>();
        static int[] Cell(BindableObject view) => cells.GetValue(view, _ => new int[2]);
        public static void SetRow(BindableObject view, int value) => Cell(view)[0] = value;
        public static void SetColumn(BindableObject view, int value) => Cell(view)[1] = value;
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View content;
        public View Content { get => content; set { content = value; Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    public class Frame : ContentView
    {
        public Color BorderColor { get; set; }
        public double CornerRadius { get; set; }
        public bool HasShadow { get; set; }
        public bool IsClippedToBounds { get; set; }
    }

    public class ScrollView : ContentView
    {
        public ScrollOrientation Orientation { get; set; }
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text");
        public string Text { get; set; }
        public double FontSize { get; set; }
        public Color TextColor { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
        public int MaxLines { get; set; } = -1;
        public double CharacterSpacing { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public TextDecorations TextDecorations { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public double CornerRadius { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Thickness Padding { get; set; }
        public event EventHandler Clicked;
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public abstract class InputView : View
    {
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public Color PlaceholderColor { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Keyboard Keyboard { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public TextTransform TextTransform { get; set; }
    }

    public class Entry : InputView
    {
        public bool IsPassword { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
    }

    public class Editor : InputView
    {
        public EditorAutoSizeOption AutoSize { get; set; }
    }

    public class ToggledEventArgs : EventArgs
    {
        public bool Value { get; }
        public ToggledEventArgs(bool value) { Value = value; }
    }

    public class Switch : View
    {
        bool toggled;
        public Color OnColor { get; set; }
        public event EventHandler<ToggledEventArgs> Toggled;
        public bool IsToggled
        {
            get => toggled;
            set { if (toggled == value) return; toggled = value; Toggled?.Invoke(this, new ToggledEventArgs(value)); }
        }
    }

    public class DatePicker : View
    {
        /// <summary>
        /// Date is a plain property here, so nothing keeps it within a minimum date and
        /// MaximumDate; Xamarin.Forms coerces a date outside that range to the nearer bound.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Today;
        public DateTime MaximumDate { get; set; } = new DateTime(2100, 12, 31);
        public FontAttributes FontAttributes { get; set; }
    }

    public class TimePicker : View
    {
        public TimeSpan Time { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
        public Color Color { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; }
        public double CornerRadius { get; set; }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        /// <summary>
        /// A string becomes a UriImageSource only for an absolute URI whose scheme starts with
        /// http; Xamarin.Forms treats every absolute URI except file ones as a URI, so an absolute
        /// ftp URI becomes a FileImageSource here but a UriImageSource there.
        /// </summary>
        public static implicit operator ImageSource(string source) =>
            source == null ? null
            : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? new UriImageSource { Uri = uri }
            : FromFile(source);
    }
    public sealed class FileImageSource : ImageSource { public string File { get; set; } public override string ToString() => File; }
    public sealed class UriImageSource : ImageSource { public Uri Uri { get; set; } public override string ToString() => Uri.ToString(); }
    public sealed class StreamImageSource : ImageSource { public Func<Stream> Stream { get; set; } public override string ToString() => "stream"; }

    public class Image : View
    {
        ImageSource source;
        public Aspect Aspect { get; set; }
        /// <summary>Bytes the renderer read from a stream source (it reads the stream as a device does on screen).</summary>
        public long LoadedBytes { get; private set; }
        public ImageSource Source
        {
            get => source;
            set
            {
                // Setting a stream source opens its stream at once, on the thread that sets it,
                // reads its length and disposes it; Xamarin.Forms leaves loading the stream to the
                // platform renderer.
                source = value;
                LoadedBytes = 0;
                if (value is StreamImageSource s)
                    using (var stream = s.Stream()) LoadedBytes = stream.Length;
            }
        }
    }

    public abstract class WebViewSource
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }
    public class UrlWebViewSource : WebViewSource { public string Url { get; set; } public override string ToString() => Url; }
    public class HtmlWebViewSource : WebViewSource { public string Html { get; set; } public override string ToString() => "html:" + Html; }

    public enum WebNavigationEvent { Back, Forward, NewPage, Refresh }
    public enum WebNavigationResult { Success, Cancel, Timeout, Failure }

    public class WebNavigationEventArgs : EventArgs
    {
        public WebNavigationEvent NavigationEvent { get; }
        public WebViewSource Source { get; }
        public string Url { get; }
        protected WebNavigationEventArgs(WebNavigationEvent e, WebViewSource source, string url) { NavigationEvent = e; Source = source; Url = url; }
    }
    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebNavigationEvent e, WebViewSource source, string url) : base(e, source, url) { }
        public bool Cancel { get; set; }
    }
    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebNavigationEvent e, WebViewSource source, string url, WebNavigationResult result) : base(e, source, url) { Result = result; }
        public WebNavigationResult Result { get; }
    }

    /// <summary>Records its source and raises Navigating/Navigated; it fetches nothing.</summary>
    public class WebView : View
    {
        WebViewSource source;
        public readonly List<WebViewSource> History = new List<WebViewSource>();
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;
        public WebViewSource Source
        {
            get => source;
            set { source = value; if (value != null) Go(value, WebNavigationEvent.NewPage); }
        }
        public bool CanGoBack => History.Count > 1;
        public void GoBack()
        {
            if (!CanGoBack) return;
            History.RemoveAt(History.Count - 1);
            source = History[History.Count - 1];
            History.RemoveAt(History.Count - 1);
            Go(source, WebNavigationEvent.Back);
        }
        void Go(WebViewSource s, WebNavigationEvent kind)
        {
            var url = s.ToString();
            var e = new WebNavigatingEventArgs(kind, s, url);
            Navigating?.Invoke(this, e);
            if (e.Cancel) return;
            History.Add(s);
            Navigated?.Invoke(this, new WebNavigatedEventArgs(kind, s, url, WebNavigationResult.Success));
        }
    }

    public class DataTemplate
    {
        readonly Func<object> create;
        public DataTemplate(Func<object> loadTemplate) { create = loadTemplate; }
        public object CreateContent() => create();
    }

    public abstract class ItemsLayout { }

    public class LinearItemsLayout : ItemsLayout
    {
        public ItemsLayoutOrientation Orientation { get; set; }
        public double ItemSpacing { get; set; }
        public LinearItemsLayout() { }
        public LinearItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
    }

    public class Cell : Element { public double Height { get; set; } }

    public class ImageCell : Cell
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    /// <summary>Shared by CollectionView and ListView: item views built from the template, one per item.</summary>
    public abstract class ItemsView : View
    {
        IEnumerable source;
        DataTemplate template;
        public List<Element> ItemViews { get; } = new List<Element>();
        public IEnumerable ItemsSource { get => source; set { source = value; Build(); } }
        public DataTemplate ItemTemplate { get => template; set { template = value; Build(); } }
        public IList<object> Items => source?.Cast<object>().ToList() ?? new List<object>();
        public override IEnumerable<Element> LogicalChildren => ItemViews;

        /// <summary>
        /// Every item view is built eagerly, one per item, each time ItemsSource or ItemTemplate is
        /// set, and later changes to an ObservableCollection source are not observed; Xamarin.Forms
        /// list views track collection changes and create item views as they are needed.
        /// </summary>
        void Build()
        {
            ItemViews.Clear();
            if (source == null) return;
            foreach (var item in source)
            {
                var view = template?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
                view.Parent = this;
                view.BindingContext = item;
                ItemViews.Add(view);
            }
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
        public SelectionChangedEventArgs(IReadOnlyList<object> previous, IReadOnlyList<object> current) { PreviousSelection = previous; CurrentSelection = current; }
    }

    public class CollectionView : ItemsView
    {
        object selected;
        public SelectionMode SelectionMode { get; set; }
        public ItemsLayout ItemsLayout { get; set; }
        public object EmptyView { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public object SelectedItem
        {
            get => selected;
            set
            {
                if (Equals(selected, value)) return;
                var previous = selected == null ? new object[0] : new[] { selected };
                selected = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(previous, value == null ? new object[0] : new[] { value }));
            }
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
        public SelectedItemChangedEventArgs(object item, int index) { SelectedItem = item; SelectedItemIndex = index; }
    }

    public class ListView : ItemsView
    {
        object selected;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public object SelectedItem
        {
            get => selected;
            set
            {
                if (Equals(selected, value)) return;
                selected = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value, Items.IndexOf(value)));
            }
        }
    }
}
