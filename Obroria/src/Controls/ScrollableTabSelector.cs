/*
 * Render rebuilds one button per dictionary entry, in enumeration order, and then reapplies the
 * selection. UpdateSelection sets every button's enabled state and text colour, and records the
 * previous page when it differs. Buttons are indexed from 0 but pages from 1, so the default
 * SelectedPage of 0 highlights no tab. Both page properties bind two-way, so a tap writes the new
 * values back to their binding sources.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A horizontal row of tab buttons, one per ItemsSource entry (text to automation id). A tap
    /// makes the tapped tab the SelectedPage (counted from 1, as the product pages count theirs) and
    /// the previous one the LastSelectedPage; while ButtonsDisabled is set only the first tab can be chosen.
    /// </summary>
    public class ScrollableTabSelector : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(Dictionary<string, string>), typeof(ScrollableTabSelector),
            propertyChanged: (b, o, n) => ((ScrollableTabSelector)b).Render());
        /// <summary>
        /// The change callback passes the old value on, and UpdateSelection stores it: moving from
        /// page 2 to page 3 leaves LastSelectedPage at 2.
        /// </summary>
        public static readonly BindableProperty SelectedPageProperty = BindableProperty.Create(nameof(SelectedPage), typeof(int), typeof(ScrollableTabSelector), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ScrollableTabSelector)b).UpdateSelection((int)o));
        public static readonly BindableProperty LastSelectedPageProperty = BindableProperty.Create(nameof(LastSelectedPage), typeof(int), typeof(ScrollableTabSelector), 0, BindingMode.TwoWay);
        /// <summary>
        /// Toggling this passes the current page as the previous one, so LastSelectedPage stays
        /// unchanged and only enabled states and colours are refreshed.
        /// </summary>
        public static readonly BindableProperty ButtonsDisabledProperty = BindableProperty.Create(nameof(ButtonsDisabled), typeof(bool), typeof(ScrollableTabSelector), false,
            propertyChanged: (b, o, n) => ((ScrollableTabSelector)b).UpdateSelection(((ScrollableTabSelector)b).SelectedPage));

        readonly StackLayout _tabs = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public ScrollableTabSelector()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = _tabs;
        }

        public Dictionary<string, string> ItemsSource
        {
            get => (Dictionary<string, string>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedPage
        {
            get => (int)GetValue(SelectedPageProperty);
            set => SetValue(SelectedPageProperty, value);
        }

        public int LastSelectedPage
        {
            get => (int)GetValue(LastSelectedPageProperty);
            set => SetValue(LastSelectedPageProperty, value);
        }

        public bool ButtonsDisabled
        {
            get => (bool)GetValue(ButtonsDisabledProperty);
            set => SetValue(ButtonsDisabledProperty, value);
        }

        void Render()
        {
            _tabs.Children.Clear();
            // Each entry is paired with its zero-based position for the click handler to capture.
            // A null source yields no buttons.
            foreach (var (tab, index) in (ItemsSource ?? new Dictionary<string, string>()).Select((tab, index) => (tab, index)))
            {
                var button = new Button { Text = tab.Key, AutomationId = tab.Value, BackgroundColor = Color.Transparent };
                // A tap on the tab that is already selected sets an equal value, which raises no
                // property change, so LastSelectedPage keeps its value.
                button.Clicked += (s, e) => SelectedPage = index + 1;
                _tabs.Children.Add(button);
            }
            // Passing the current page as the previous one keeps a rebuild from overwriting
            // LastSelectedPage.
            UpdateSelection(SelectedPage);
        }

        void UpdateSelection(int previous)
        {
            if (previous != SelectedPage)
                LastSelectedPage = previous;
            for (var i = 0; i < _tabs.Children.Count; i++)
            {
                var button = (Button)_tabs.Children[i];
                button.IsEnabled = !ButtonsDisabled || i == 0;
                button.TextColor = i + 1 == SelectedPage ? ObroriaColor.Cyan : ObroriaColor.InactiveWhite;
            }
        }
    }
}
