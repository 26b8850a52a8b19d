// The device stand-in (for the Android head): runs the app on the main thread, carries out the user's
// commands on the page on screen, waits until the app is idle and shows the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Plugin.Media;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using ZXing.Net.Mobile.Forms;

namespace RoadSafety.Host
{
    public sealed class HostDriver
    {
        public static UiThread Ui => UiThread.Current;
        public Application App { get; private set; }
        int browserSeen;

        public HostDriver(Func<Application> start)
        {
            Ui.Invoke(() => { App = start(); });
            Ui.WaitIdle();
        }

        /// <summary>The page on screen: the top modal page (else MainPage), down to its shown detail or current page.</summary>
        public Page Root => Application.Current.TopPage;
        public Page Current => Deepest(Root);
        static Page Deepest(Page p) =>
            p is MasterDetailPage m ? (m.IsPresented ? m.Master : Deepest(m.Detail)) : p is NavigationPage n ? Deepest(n.CurrentPage) : p;

        /// <summary>
        /// This build keeps open dialogs in Application.OpenDialogs. Xamarin.Forms has no such
        /// list, and DisplayAlert there shows a native dialog.
        /// </summary>
        public Dialog Dialog => Application.OpenDialogs.LastOrDefault();

        /// <summary>Carries out one command, waits for the app to be idle, and returns the screen.</summary>
        public string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            string cmd = parts[0], arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (cmd)
            {
                case "show": break;
                case "tap": Ui.Invoke(() => Shown<Button>(arg).SendClicked()); break;
                case "type":
                    var t = arg.Split(' ', 2);
                    Ui.Invoke(() => Shown<InputView>(t[0]).Text = t.Length > 1 ? t[1] : "");
                    break;
                case "toggle": Ui.Invoke(() => { var s = Shown<Switch>(arg); s.IsToggled = !s.IsToggled; }); break;
                case "select":
                    var sel = arg.Split(' ');
                    Ui.Invoke(() =>
                    {
                        var view = Shown<ItemsView>(sel[0]);
                        var item = view.Items[int.Parse(sel[1])];
                        if (view is CollectionView cv) cv.SelectedItem = item; else ((ListView)view).SelectedItem = item;
                    });
                    break;
                case "answer":
                    Ui.Invoke(() => (Dialog ?? throw new InvalidOperationException("no dialog is open")).Choose(arg));
                    break;
                case "scan":
                    // Here the scanner view is handed the code as text through Scan. The
                    // ZXing.Net.Mobile view has no such method and reads codes from camera frames.
                    var scanner = Ui.Invoke(() => AllViews(Current).OfType<ZXingScannerView>().FirstOrDefault(IsShown))
                        ?? throw new InvalidOperationException("no scanner on screen");
                    if (!scanner.Scan(arg)) throw new InvalidOperationException("the scanner is not scanning");
                    break;
                // NextPhoto sets the file for the next photo in this build. Plugin.Media has no
                // such member, and its TakePhotoAsync opens the device camera.
                case "photo": CrossMedia.Current.NextPhoto = arg.Length == 0 ? null : Path.GetFullPath(arg); break;
                case "sign":
                    Ui.Invoke(() => Shown<SignaturePadView>(arg).Strokes.Add(new[] { (10, 60), (40, 10), (70, 60), (100, 10), (130, 60) }));
                    break;
                case "location":
                    var ll = arg.Split(' ');
                    // Geolocation.Position can be set in this build. Xamarin.Essentials has no
                    // such property, and its GetLocationAsync returns the device's own reading.
                    Geolocation.Position = new Location(double.Parse(ll[0], CultureInfo.InvariantCulture), double.Parse(ll[1], CultureInfo.InvariantCulture));
                    break;
                case "back": Ui.Invoke(Back); break;
                default: throw new ArgumentException("unknown command: " + cmd);
            }
            Ui.WaitIdle();
            return Ui.Invoke(Screen);
        }

        void Back()
        {
            var page = Current;
            if (page.SendBackButtonPressed()) return;
            if (page.Parent is NavigationPage n && n.Stack.Count > 1) page.Navigation.PopAsync();
            else if (page.Navigation.ModalStack.Count > 0) page.Navigation.PopModalAsync();
        }

        /// <summary>The view of that name on screen: an x:Name, a page field holding it, or a button's text.</summary>
        public T Find<T>(string name) where T : class
        {
            foreach (var page in new[] { Current, Root })
            {
                var views = AllViews(page).ToList();
                var found = views.OfType<T>().FirstOrDefault(v => ((Element)(object)v).StyleId == name)
                    ?? page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(page) as T
                    ?? views.OfType<Button>().FirstOrDefault(b => b.Text == name) as T;
                if (found != null) return found;
            }
            throw new InvalidOperationException($"no {typeof(T).Name} named {name} on screen");
        }

        T Shown<T>(string name) where T : class
        {
            if (Dialog != null) throw new InvalidOperationException("a dialog is open: answer it first");
            var v = Find<T>(name);
            if (!IsShown((Element)(object)v)) throw new InvalidOperationException(name + " is hidden");
            for (Element e = (Element)(object)v; e != null; e = e.Parent)
                if (e is VisualElement ve && !ve.IsEnabled) throw new InvalidOperationException(name + " is disabled");
            return v;
        }

        static bool IsShown(Element v)
        {
            for (Element e = v; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement ve && !ve.IsVisible) return false;
            return true;
        }

        static IEnumerable<Element> AllViews(Element e)
        {
            foreach (var c in e.LogicalChildren)
            {
                if (c is Page) continue;
                yield return c;
                foreach (var d in AllViews(c)) yield return d;
            }
            if (e is Page p)
                foreach (var f in p.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(f => typeof(View).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(p) as View).Where(v => v != null))
                    if (f.Parent == null) yield return f;
        }

        /// <summary>The android_asset address as the head's Assets folder, copied beside the host.</summary>
        public static string AssetPath(string url) =>
            url.StartsWith("file:///android_asset/") ? Path.Combine(AppContext.BaseDirectory, "android_asset", url.Substring(22)) : null;

        public string Screen()
        {
            var sb = new StringBuilder();
            var root = Root;
            if (root is MasterDetailPage mdp && !mdp.IsPresented && mdp.Master is ContentPage menu)
            {
                sb.AppendLine("menu:");
                Render(menu.Content, sb, "  ");
            }
            var page = Current;
            foreach (var f in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.GetValue(page) is View v && string.IsNullOrEmpty(v.StyleId)) v.StyleId = f.Name; // views built in code
            sb.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
            if (page is ContentPage cp) Render(cp.Content, sb, "");
            // Browser.Opened records opened addresses in this build. Xamarin.Essentials Browser
            // keeps no such list, and its OpenAsync launches a browser.
            foreach (var url in Browser.Opened.Skip(browserSeen)) sb.AppendLine("[browser] " + url);
            browserSeen = Browser.Opened.Count;
            foreach (var d in Application.OpenDialogs)
                sb.AppendLine($"-- {d.Title}: {d.Message} -- " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
            return sb.ToString();
        }

        static void Render(Element e, StringBuilder sb, string indent)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible)) return;
            string name = string.IsNullOrEmpty(e.StyleId) ? "" : " (" + e.StyleId + ")";
            switch (e)
            {
                case Label l when !string.IsNullOrEmpty(l.Text): sb.AppendLine(indent + l.Text + name); return;
                case Button b: sb.AppendLine(indent + "[" + b.Text + "]" + name + (b.IsEnabled ? "" : " disabled")); return;
                case Entry en when en.IsPassword: sb.AppendLine(indent + "{" + new string('*', en.Text?.Length ?? 0) + "}" + name); return;
                case InputView i: sb.AppendLine(indent + "{" + (string.IsNullOrEmpty(i.Text) ? i.Placeholder : i.Text) + "}" + name); return;
                case Switch s: sb.AppendLine(indent + "<" + (s.IsToggled ? "on" : "off") + ">" + name); return;
                case DatePicker dp: sb.AppendLine(indent + dp.Date.ToString("dd/MM/yyyy") + name); return;
                case TimePicker tp: sb.AppendLine(indent + tp.Time.ToString(@"hh\:mm") + name); return;
                case ActivityIndicator a: if (a.IsRunning) sb.AppendLine(indent + "(cargando...)"); return;
                case ZXingBarcodeImageView qr:
                    sb.AppendLine(indent + "QR " + qr.BarcodeValue + name);
                    var m = qr.Encode();
                    for (int y = 0; y < m.Height; y += 2)
                    {
                        var row = new StringBuilder(indent);
                        for (int x = 0; x < m.Width; x++)
                        {
                            bool top = m[x, y], bottom = y + 1 < m.Height && m[x, y + 1];
                            row.Append(top && bottom ? '█' : top ? '▀' : bottom ? '▄' : ' ');
                        }
                        sb.AppendLine(row.ToString());
                    }
                    return;
                case Image img: sb.AppendLine(indent + "<img " + ImageText(img) + ">" + name); return;
                case ZXingScannerView sc: sb.AppendLine(indent + "[scanner" + (sc.IsScanning ? ": scanning" : "") + "]" + name); return;
                case SignaturePadView sp: sb.AppendLine(indent + "[signature: " + sp.Strokes.Count + " strokes]" + name); return;
                case WebView w:
                    var url = w.Source?.ToString();
                    var asset = url == null ? null : AssetPath(url);
                    sb.AppendLine(indent + "[web: " + url + (asset == null ? "" : File.Exists(asset) ? " -> " + asset : " -> MISSING " + asset) + "]" + name);
                    return;
                case Map map:
                    sb.AppendLine(indent + "[map]" + name);
                    foreach (var pin in map.Pins) sb.AppendLine(indent + "  pin " + pin.Label + " @ " + pin.Position);
                    foreach (var c in map.MapElements.OfType<Circle>()) sb.AppendLine(indent + "  circle " + c.Radius.Meters + " m @ " + c.Center);
                    return;
                case ItemsView items:
                    for (int i = 0; i < items.ItemViews.Count; i++)
                    {
                        var parts = new StringBuilder();
                        Render(items.ItemViews[i], parts, "");
                        bool enabled = !(items.ItemViews[i] is VisualElement iv) || iv.IsEnabled;
                        sb.AppendLine(indent + (e.StyleId ?? "list") + "[" + i + "]: " + string.Join(" | ", parts.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim())) + (enabled ? "" : " (disabled)"));
                    }
                    return;
                case ImageCell cell: sb.AppendLine(indent + cell.Text); return;
            }
            foreach (var c in e.LogicalChildren) Render(c, sb, indent);
        }

        static string ImageText(Image img)
        {
            switch (img.Source)
            {
                case FileImageSource f:
                    return File.Exists(Path.Combine(AppContext.BaseDirectory, "drawable", f.File)) ? f.File : f.File + " MISSING";
                case StreamImageSource _: return "photo " + img.LoadedBytes + " bytes";
                case null: return "none";
                default: return img.Source.ToString();
            }
        }
    }
}
