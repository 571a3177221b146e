/*
 * Wraps a child slide view in a Grid and passes it four bindable settings: an items source and
 * slide, header and content colors. All four properties share one change callback. It pushes every
 * current value to HowToScrollView together, so the child gets the full set whichever property
 * changed.
 */
using System.Collections;
using System.Collections.Specialized;

using Xamarin.Forms;

namespace Obroria.Controls
{
	public partial class CoverFlowControl : Grid
	{
		public CoverFlowControl()
		{
			// This must run before any property callback, because it creates HowToScrollView from
			// the markup.
			InitializeComponent();
		}

		public static readonly BindableProperty ItemsSourceProperty =
					BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(CoverFlowControl),
											propertyChanged: HandleBindingPropertyChangedDelegate);

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Like the other two color properties, this defaults to white.
		/// </summary>
		public static readonly BindableProperty SlideColorProperty = BindableProperty.Create("SlideColor", typeof(Color), typeof(CoverFlowControl),
								defaultValue: Color.White, propertyChanged: HandleBindingPropertyChangedDelegate);

		public Color SlideColor
		{
			get { return (Color)GetValue(SlideColorProperty); }
			set { SetValue(SlideColorProperty, value); }
		}

		public static readonly BindableProperty TextContentColorProperty = BindableProperty.Create("TextContentColor", typeof(Color), typeof(CoverFlowControl),
					defaultValue: Color.White, propertyChanged: HandleBindingPropertyChangedDelegate);

		public Color TextContentColor
		{
			get { return (Color)GetValue(TextContentColorProperty); }
			set { SetValue(TextContentColorProperty, value); }
		}

		public static readonly BindableProperty TextHeaderColorProperty = BindableProperty.Create("TextHeaderColor", typeof(Color), typeof(CoverFlowControl),
			defaultValue: Color.White, propertyChanged: HandleBindingPropertyChangedDelegate);

		public Color TextHeaderColor
		{
			get { return (Color)GetValue(TextHeaderColorProperty); }
			set { SetValue(TextHeaderColorProperty, value); }
		}

		static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
		{
			// The old and new values are ignored because the handler rereads each getter, and
			// those already return the new value.
			var control = (CoverFlowControl)bindable;
			control.HandleCollectionChanged(control, null);
		}

		void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A null source passes through as null; a source that is not an IList throws
			// InvalidCastException here.
			HowToScrollView.ItemsSource = (IList)ItemsSource;
			HowToScrollView.SlideColor = this.SlideColor;
			HowToScrollView.TextHeaderColor = this.TextHeaderColor;
			HowToScrollView.TextContentColor = this.TextContentColor;
		}
	}
}
