// Stand-in for the phone's screen and touch: it starts the app as the phone would, prints the
// current page as text and turns typed commands into taps, text, picks and selections.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace melriMex.Host
{
    public class Phone
    {
        readonly ConditionalWeakTable<WebView, Tuple<string, string>> loaded = new ConditionalWeakTable<WebView, Tuple<string, string>>();
        readonly MainLoop loop;

        public App App { get; }

        /// <summary>
        /// Sets up the platform on this thread, which becomes the main thread, and starts the app.
        /// </summary>
        public Phone()
        {
            loop = new MainLoop();
            Device.PlatformServices = new PlatformServices(loop);
            DependencyService.Register<Xamarin.Forms.Internals.ISystemResourcesProvider, SystemResources>();
            App = new App();
            Settle();
        }

        public Page CurrentPage => ((NavigationPage)App.MainPage).CurrentPage;

        public T Find<T>(string name) where T : Element => (T)Named(CurrentPage).FirstOrDefault(e => e.Name == name).Element ?? throw new ArgumentException($"no {name} here");

        /// <summary>
        /// Runs one command, then waits until the app is quiet and loads what WebViews were given.
        /// </summary>
        public void Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Do(words);
            }
            catch (Exception e)
            {
                Console.WriteLine($"! {e.Message}");
            }
            Settle();
        }

        void Do(string[] words)
        {
            switch (words[0])
            {
                case "tap" when words.Length == 3:
                    var item = ItemView(Find<Element>(words[1]), int.Parse(words[2]));
                    Tap(Descendants(item).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
                    break;
                case "tap":
                    Tap(Descendants(CurrentPage).FirstOrDefault(e => e is ImageButton b && b.Source is FileImageSource f && f.File == words[1]) ?? Find<Element>(words[1]));
                    break;
                case "type":
                    ((InputView)Find<Element>(words[1])).Text = words.Length > 2 ? words[2] : "";
                    break;
                case "pick":
                    Find<Picker>(words[1]).SelectedIndex = int.Parse(words[2]);
                    break;
                case "select":
                    Select(Find<Element>(words[1]), int.Parse(words[2]));
                    break;
                case "back":
                    CurrentPage.Navigation.PopAsync();
                    break;
                case "offline":
                    Connectivity.NetworkAccess = NetworkAccess.None;
                    break;
                case "online":
                    Connectivity.NetworkAccess = NetworkAccess.Internet;
                    break;
                default:
                    throw new ArgumentException($"unknown command {words[0]}");
            }
        }

        static void Tap(Element element)
        {
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    break;
                case View view:
                    view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
                    break;
            }
        }

        static void Select(Element list, int index)
        {
            switch (list)
            {
                case ListView listView:
                    listView.SelectedItem = Items(listView.ItemsSource)[index];
                    break;
                case CarouselView carousel:
                    carousel.Position = index;
                    carousel.CurrentItem = Items(carousel.ItemsSource)[index];
                    break;
                case SelectableItemsView collection:
                    collection.SelectedItem = Items(collection.ItemsSource)[index];
                    break;
            }
        }

        /// <summary>
        /// Runs the loop until it is quiet; a visible WebView with a new address is then loaded as a browser would.
        /// </summary>
        void Settle()
        {
            loop.RunUntilQuiet();
            foreach (var webView in Named(CurrentPage).Select(n => n.Element).OfType<WebView>().Where(IsShown))
            {
                var url = (webView.Source as UrlWebViewSource)?.Url;
                if (url == null || (loaded.TryGetValue(webView, out var last) && last.Item1 == url))
                    continue;
                Load(webView, url);
                loop.RunUntilQuiet();
            }
        }

        void Load(WebView webView, string url)
        {
            var source = new UrlWebViewSource { Url = url };
            webView.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url));
            string result;
            WebNavigationResult outcome;
            try
            {
                using var response = PlatformServices.Http.GetAsync(url).GetAwaiter().GetResult();
                var size = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult().Length;
                result = $"{(int)response.StatusCode} {response.Content.Headers.ContentType}, {size} bytes";
                outcome = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
            }
            catch (Exception e)
            {
                result = e.Message;
                outcome = WebNavigationResult.Failure;
            }
            loaded.AddOrUpdate(webView, Tuple.Create(url, result));
            webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, outcome));
        }

        public string Screen()
        {
            var text = new StringBuilder($"== {CurrentPage.GetType().Name}\n");
            foreach (var (name, element) in Named(CurrentPage))
            {
                if (!(element is Picker) && !IsShown(element))
                    continue;
                var shown = name == "stckLoder" ? "(loading...)" : Show(element);
                if (shown != null)
                    text.Append($"{name}: {shown}\n");
            }
            return text.ToString();
        }

        string Show(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.Text;
                case Button button:
                    return $"[{button.Text}]";
                case InputView input:
                    return $"<{input.Text}>{(input.IsEnabled ? "" : " (locked)")}";
                case Picker picker:
                    return string.Join("", picker.Items.Select((item, i) => $"\n  {(i == picker.SelectedIndex ? "*" : " ")}{i} {item}"));
                case ItemsView _:
                case ListView _:
                    var items = Items(ListOf(element).Source);
                    var lines = new StringBuilder(items.Count == 0 ? " (empty)" : "");
                    for (int i = 0; i < items.Count; i++)
                    {
                        var view = ItemView(element, i);
                        if (IsShown(view))
                            lines.Append($"\n {(element is CarouselView c && c.Position == i ? "*" : " ")}{i}. {string.Join(" | ", Descendants(view).Where(IsShown).Select(Content).Where(s => !string.IsNullOrEmpty(s)))}");
                    }
                    return lines.ToString();
                case Image image:
                    return $"image {Source(image.Source)}";
                case WebView webView:
                    return $"{(webView.Source as UrlWebViewSource)?.Url} -> {(loaded.TryGetValue(webView, out var result) ? result.Item2 : "not loaded")}";
                default:
                    return null;
            }
        }

        static string Content(Element element) => element switch
        {
            Label label => label.Text,
            Image image => Source(image.Source),
            _ => null
        };

        static string Source(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            _ => null
        };

        /// <summary>
        /// Item N of a list as its ItemTemplate makes it, bound to that item.
        /// </summary>
        static View ItemView(Element list, int index)
        {
            var (source, template) = ListOf(list);
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : (View)content;
            view.BindingContext = Items(source)[index];
            view.Parent = list;
            return view;
        }

        static (IEnumerable Source, DataTemplate Template) ListOf(Element list) => list is ListView l ? (l.ItemsSource, l.ItemTemplate) : (((ItemsView)list).ItemsSource, ((ItemsView)list).ItemTemplate);

        static IList Items(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

        static bool IsShown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            var children = ((IElementController)element).LogicalChildren.AsEnumerable();
            if (element is Page page && NavigationPage.GetTitleView(page) is View titleView)
                children = children.Prepend(titleView);
            return children.SelectMany(c => Descendants(c).Prepend(c));
        }

        /// <summary>
        /// The page's named elements, as its XAML's generated fields hold them.
        /// </summary>
        static IEnumerable<(string Name, Element Element)> Named(Page page) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.GetCustomAttribute<GeneratedCodeAttribute>() != null && typeof(Element).IsAssignableFrom(f.FieldType))
                .Select(f => (f.Name, (Element)f.GetValue(page)));
    }
}
