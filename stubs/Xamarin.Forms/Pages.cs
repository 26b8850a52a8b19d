// Stand-in for Xamarin.Forms (application, pages, navigation, dialogs, Device, DependencyService) and the
// platform's main thread. Navigation keeps its stacks; a page gets OnAppearing when it comes on screen;
// dialogs wait for an answer from the host or a test.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>The one main thread: a dispatcher that the host and the tests run the UI on.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        static readonly Lazy<UiThread> instance = new Lazy<UiThread>(() => new UiThread());
        public static UiThread Current => instance.Value;
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int pending, operations, abandoned;

        UiThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-EC"); // the device's locale
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e) { Console.Error.WriteLine("error: " + e); }
                    finally { Interlocked.Decrement(ref pending); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) { Interlocked.Increment(ref pending); queue.Add((d, state)); }
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;
        internal void Abandon(int waiting) => Interlocked.Add(ref abandoned, waiting);

        /// <summary>Runs the action on the main thread and waits for it (not for what it starts).</summary>
        public T Invoke<T>(Func<T> action)
        {
            if (Thread.CurrentThread == thread) return action();
            var done = new TaskCompletionSource<T>();
            Post(_ => { try { done.SetResult(action()); } catch (Exception e) { done.SetException(e); } }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Idle: nothing queued, and every async void method has ended or waits on an open dialog.</summary>
        public bool IsIdle => Volatile.Read(ref pending) == 0 && Volatile.Read(ref operations) - Volatile.Read(ref abandoned) <= Application.OpenDialogs.Count;

        public void WaitIdle(int timeoutMs = 30000)
        {
            var limit = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int stable = 0;
            while (stable < 3)
            {
                if (DateTime.UtcNow > limit) throw new TimeoutException("the app did not become idle");
                Thread.Sleep(5);
                stable = IsIdle ? stable + 1 : 0;
            }
        }
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        /// <summary>
        /// Always Android here, whatever machine runs the code. Xamarin.Forms reports the platform
        /// the app is really running on.
        /// </summary>
        public static string RuntimePlatform => Android;
        public static void BeginInvokeOnMainThread(Action action) => UiThread.Current.Post(_ => action(), null);
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T, new() { types[typeof(T)] = typeof(TImpl); }
        /// <summary>
        /// Only types given to Register are found here. Xamarin.Forms also finds implementations
        /// marked with the Dependency assembly attribute.
        /// </summary>
        public static T Get<T>() where T : class
        {
            if (instances.TryGetValue(typeof(T), out var o)) return (T)o;
            if (!types.TryGetValue(typeof(T), out var t)) return null;
            return (T)(instances[typeof(T)] = Activator.CreateInstance(t));
        }
    }

    /// <summary>An open DisplayAlert or DisplayActionSheet, waiting for one of its buttons.</summary>
    public sealed class Dialog
    {
        public string Title, Message;
        public string[] Buttons;
        internal TaskCompletionSource<string> Answer = new TaskCompletionSource<string>();
        public void Choose(string button)
        {
            if (!Buttons.Contains(button)) throw new ArgumentException($"the dialog has no button \"{button}\"");
            Application.OpenDialogs.Remove(this);
            Answer.SetResult(button);
        }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PopAsync();
        Task PushModalAsync(Page page);
        Task PopModalAsync();
    }

    public class Application : Element
    {
        public static Application Current { get; set; }
        public static readonly List<Dialog> OpenDialogs = new List<Dialog>();
        internal readonly List<Page> Modals = new List<Page>();
        Page main;

        public Application()
        {
            Current = this;
            UiThread.Current.Abandon(OpenDialogs.Count); // a new start: the last run's dialogs, and what waits on them, are gone
            OpenDialogs.Clear();
        }

        public Page MainPage
        {
            get => main;
            set
            {
                foreach (var m in Modals.ToList()) m.SendDisappearing();
                Modals.Clear();
                main?.SendDisappearing();
                main = value;
                Adopt(value);
                value?.SendAppearing();
            }
        }

        /// <summary>The page on screen: the top modal page, else MainPage.</summary>
        public Page TopPage => Modals.LastOrDefault() ?? main;

        internal void PushModal(Page page)
        {
            TopPage?.SendDisappearing();
            Modals.Add(page);
            page.Parent = this;
            page.SendAppearing();
        }

        internal Page PopModal()
        {
            if (Modals.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = Modals[Modals.Count - 1];
            Modals.RemoveAt(Modals.Count - 1);
            page.SendDisappearing();
            TopPage?.SendAppearing();
            return page;
        }
    }

    sealed class PageNavigation : INavigation
    {
        readonly Page page;
        public PageNavigation(Page page) { this.page = page; }
        public IReadOnlyList<Page> ModalStack => Application.Current.Modals;
        NavigationPage Host()
        {
            for (Element e = page; e != null; e = e.Parent)
                if (e is NavigationPage n) return n;
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }
        public Task PushAsync(Page p) { Host().Push(p); return Task.CompletedTask; }
        public Task PopAsync() { Host().Pop(); return Task.CompletedTask; }
        public Task PushModalAsync(Page p) { Application.Current.PushModal(p); return Task.CompletedTask; }
        public Task PopModalAsync() { Application.Current.PopModal(); return Task.CompletedTask; }
    }

    public class Page : VisualElement
    {
        bool onScreen;
        public string Title { get; set; }
        public ImageSource BackgroundImageSource { get; set; }
        public INavigation Navigation => new PageNavigation(this);
        public bool IsOnScreen => onScreen;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        /// <summary>
        /// Returns false and goes back nowhere in this stub, and NavigationPage does not override
        /// it. In Xamarin.Forms, NavigationPage's override pops its stack when it holds more than
        /// one page, and a page shown modally is popped.
        /// </summary>
        protected virtual bool OnBackButtonPressed() => false;
        internal virtual IEnumerable<Page> VisibleChildren => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (onScreen) return;
            onScreen = true;
            OnAppearing();
            foreach (var c in VisibleChildren) c.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!onScreen) return;
            onScreen = false;
            foreach (var c in VisibleChildren) c.SendDisappearing();
            OnDisappearing();
        }

        /// <summary>The device's back button: the page may keep it; else its navigation goes back.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => Open(title, message, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await Open(title, message, accept, cancel) == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => Open(title, null, buttons.Concat(new[] { destruction, cancel }).Where(b => b != null).ToArray());

        static Task<string> Open(string title, string message, params string[] buttons)
        {
            var d = new Dialog { Title = title, Message = message, Buttons = buttons };
            Application.OpenDialogs.Add(d);
            return d.Answer.Task;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;
        public View Content { get => content; set { content = value; Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    public class NavigationPage : Page
    {
        public readonly List<Page> Stack = new List<Page>();
        public NavigationPage(Page root) { Stack.Add(root); Adopt(root); }
        public Page CurrentPage => Stack[Stack.Count - 1];
        public override IEnumerable<Element> LogicalChildren => Stack;
        internal override IEnumerable<Page> VisibleChildren => new[] { CurrentPage };

        internal void Push(Page page)
        {
            if (IsOnScreen) CurrentPage.SendDisappearing();
            Stack.Add(page);
            Adopt(page);
            if (IsOnScreen) page.SendAppearing();
        }

        internal void Pop()
        {
            if (Stack.Count < 2) return;
            var top = CurrentPage;
            Stack.RemoveAt(Stack.Count - 1);
            top.SendDisappearing();
            if (IsOnScreen) CurrentPage.SendAppearing();
        }
    }

    public class MasterDetailPage : Page
    {
        Page master, detail;
        public bool IsPresented { get; set; }
        public Page Master { get => master; set { master = value; Adopt(value); } }
        public Page Detail
        {
            get => detail;
            set
            {
                if (IsOnScreen) detail?.SendDisappearing();
                detail = value;
                Adopt(value);
                if (IsOnScreen) value?.SendAppearing();
            }
        }
        public override IEnumerable<Element> LogicalChildren => new[] { master, detail }.Where(p => p != null);
        internal override IEnumerable<Page> VisibleChildren => LogicalChildren.Cast<Page>();
    }
}
