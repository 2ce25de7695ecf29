// Stand-in for the phone's display: the page on top written out as text, with the entries,
// buttons and tappable items numbered so that they can be typed into and tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace SolroNo.Host
{
    /// <summary>
    /// An entry, button or tappable item on the screen.
    /// </summary>
    public class ScreenItem
    {
        public string Text { get; set; }
        public Element Element { get; set; }
        public Action Tap { get; set; } = () => throw new InvalidOperationException("This item can only be typed into.");
        public Action<string> Type { get; set; } = _ => throw new InvalidOperationException("This item can't be typed into.");
    }

    /// <summary>
    /// What a page shows: its lines of text, and the numbered items among them.
    /// </summary>
    public class Screen
    {
        private static readonly MethodInfo sendTapped =
            typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>
        /// The views made from a collection view's item template, kept per item so that they
        /// keep their state from one look at the screen to the next.
        /// </summary>
        private static readonly ConditionalWeakTable<CollectionView, Dictionary<object, View>> itemViews =
            new ConditionalWeakTable<CollectionView, Dictionary<object, View>>();

        public string Title { get; private set; }

        public List<string> Lines { get; } = new List<string>();

        public List<ScreenItem> Items { get; } = new List<ScreenItem>();

        /// <summary>
        /// The lists the page shows.
        /// </summary>
        public List<ListView> Lists { get; } = new List<ListView>();

        /// <summary>
        /// All the text on the screen, items included.
        /// </summary>
        public string Text => string.Join("\n", Lines);

        public static Screen Of(Page page)
        {
            var screen = new Screen();
            if (page != null)
            {
                screen.Title = page.GetType().Name + (page is PopupPage ? " (popup)" : "");
                screen.Lines.Add("== " + screen.Title + " ==");
                screen.Walk(page, false);
            }
            return screen;
        }

        /// <summary>
        /// The first item whose text holds the given text.
        /// </summary>
        public ScreenItem Find(string text) =>
            Items.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
            ?? throw new InvalidOperationException($"No item with \"{text}\" on the screen:\n{Text}");

        public override string ToString() => Text;

        private void Walk(Element element, bool itemsOnly)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Entry entry:
                    // Typing sets Text directly, so unlike text typed on a phone it ignores the
                    // entry's IsReadOnly and MaxLength.
                    Add($"[{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]",
                        entry, type: text => entry.Text = text);
                    return;
                case Editor editor:
                    Add($"[{editor.Placeholder}: {editor.Text}]", editor, type: text => editor.Text = text);
                    return;
                case Button button:
                    Add($"({button.Text})", button, () => ((IButtonController)button).SendClicked());
                    return;
                case ImageButton imageButton:
                    Add($"({Describe(imageButton.Source)})", imageButton, () => ((IButtonController)imageButton).SendClicked());
                    return;
                case ListView list:
                    WalkList(list);
                    return;
                case CollectionView collection:
                    WalkCollection(collection);
                    return;
            }

            // An image or other view with no tap recognizer and no label text adds nothing here,
            // though a phone would draw it.
            var taps = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps?.Count > 0)
            {
                var view = (View)element;
                var summary = Summary(view);
                // A tap fires every TapGestureRecognizer of the view once, whatever its
                // NumberOfTapsRequired, while a phone fires a recognizer only after that many
                // taps.
                Add("> " + (summary.Length > 0 ? summary : Describe((view as Image)?.Source) ?? view.GetType().Name), view,
                    () => taps.ForEach(tap => sendTapped.Invoke(tap, new object[] { view })));
                itemsOnly = true;
            }
            else if (element is Label label && !itemsOnly)
            {
                var text = TextOf(label);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    Lines.Add(text);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, itemsOnly);
            }
        }

        private void WalkList(ListView list)
        {
            Lists.Add(list);
            if (list.HeaderElement != null)
            {
                Walk(list.HeaderElement, false);
            }
            var cells = list.TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                var index = i;
                var cell = cells[i];
                var view = (cell as ViewCell)?.View;
                var text = view != null ? Summary(view) : (cell as TextCell)?.Text;
                Add("* " + text, cell, () => list.NotifyRowTapped(index, cell));
                if (view != null)
                {
                    Walk(view, true);
                }
            }
            if (list.FooterElement != null)
            {
                Walk(list.FooterElement, false);
            }
        }

        /// <summary>
        /// Only the items are shown: the collection's Header, Footer and EmptyView, which
        /// Xamarin.Forms displays, are left out, so an empty collection shows nothing at all.
        /// </summary>
        private void WalkCollection(CollectionView collection)
        {
            var views = itemViews.GetOrCreateValue(collection);
            foreach (var item in (collection.ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (!views.TryGetValue(item, out var view))
                {
                    var template = collection.ItemTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, collection)
                        : collection.ItemTemplate;
                    view = (View)template.CreateContent();
                    view.BindingContext = item;
                    view.Parent = collection;
                    views[item] = view;
                }
                if (collection.SelectionMode == SelectionMode.None)
                {
                    Walk(view, false);
                    continue;
                }
                Add("* " + Summary(view), view, () => collection.SelectedItem = item);
                Walk(view, true);
            }
        }

        private void Add(string text, Element element, Action tap = null, Action<string> type = null)
        {
            var item = new ScreenItem { Text = text, Element = element };
            if (tap != null)
            {
                item.Tap = tap;
            }
            if (type != null)
            {
                item.Type = type;
            }
            Items.Add(item);
            Lines.Add($"[{Items.Count}] {text}");
        }

        /// <summary>
        /// The visible texts inside a view, on one line.
        /// </summary>
        private static string Summary(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return "";
            }
            var own = element is Label label ? TextOf(label) : (element as Button)?.Text;
            var texts = new[] { own }
                .Concat(((IElementController)element).LogicalChildren.Select(Summary))
                .Where(t => !string.IsNullOrWhiteSpace(t));
            return string.Join(" | ", texts);
        }

        /// <summary>
        /// A label's text as it reads; text drawn in a transparent colour (there only to take up
        /// room) can't be seen.
        /// </summary>
        private static string TextOf(Label label) =>
            label.TextColor == Color.Transparent ? null : (label.FormattedText?.ToString() ?? label.Text)?.Replace("\n", " ").Trim();

        private static string Describe(ImageSource source) =>
            (source as FileImageSource)?.File ?? source?.GetType().Name;
    }
}
