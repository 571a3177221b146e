// Stand-in for Syncfusion.Expander.XForms: a header with collapsible content below it; a tap on the
// header shows or hides the content.
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public class SfExpander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
            nameof(IsExpanded), typeof(bool), typeof(SfExpander), false,
            propertyChanged: (b, o, n) => ((SfExpander)b).ShowContent());

        View _header;
        View _content;

        public SfExpander()
        {
            Spacing = 0;
        }

        public View Header
        {
            get => _header;
            set
            {
                if (_header != null)
                {
                    Children.Remove(_header);
                    _header.GestureRecognizers.Clear();
                }
                _header = value;
                if (value == null)
                    return;
                value.BackgroundColor = HeaderBackgroundColor;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    if (ExpandActionType == ExpandActionType.OnHeaderTap)
                        IsExpanded = !IsExpanded;
                };
                value.GestureRecognizers.Add(tap);
                Children.Insert(0, value);
            }
        }

        public View Content
        {
            get => _content;
            set
            {
                if (_content != null)
                    Children.Remove(_content);
                _content = value;
                if (value == null)
                    return;
                Children.Add(value);
                ShowContent();
            }
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public ExpandActionType ExpandActionType { get; set; }

        Color _headerBackgroundColor = Color.Default;

        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                _headerBackgroundColor = value;
                if (_header != null)
                    _header.BackgroundColor = value;
            }
        }

        /// <summary>The colour of the expand icon, which is not drawn here.</summary>
        public Color IconColor { get; set; }

        /// <summary>
        /// Stored but never read here; Syncfusion's expander uses it to resize itself when its
        /// header or content changes size.
        /// </summary>
        public DynamicSizeMode DynamicSizeMode { get; set; }

        /// <summary>
        /// Flips the content's visibility at once; Syncfusion's expander animates the content open
        /// and shut.
        /// </summary>
        void ShowContent()
        {
            if (_content != null)
                _content.IsVisible = IsExpanded;
        }
    }

    public enum ExpandActionType
    {
        OnHeaderTap,
        None
    }

    public enum DynamicSizeMode
    {
        None,
        Both
    }
}
