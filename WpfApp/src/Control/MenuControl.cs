/*
 * Defines two styled list items and a helper for them. IconComboBoxItem extends ComboBoxItem with
 * an icon, an icon brush, text, an optional arrow, state brushes, a Click event and links to a
 * parent item and to submenu entries. ColorItem extends ListBoxItem with a colour rectangle brush,
 * text, an index, and lock and visibility flags. Both register their dependency properties once in
 * a static constructor through ControlExtend.RegisterProperty and override the default style key,
 * so their look comes from a theme style keyed by their own type. Utils offers a generic search
 * for a visual parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Automation.Text;
using System.Windows.Media;

namespace WpfApp.Control
{
	internal static class Utils
	{
		/// <summary>
		/// The nearest element of type T among obj and its visual parents, or null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T FindVisualParent<T>(DependencyObject obj) where T : class
		{
			while (obj != null)
			{
				if (obj is T found)
				{
					return found;
				}
				obj = obj is Visual ? VisualTreeHelper.GetParent(obj) : LogicalTreeHelper.GetParent(obj);
			}
			return null;
		}
	}

	/// <summary>
	/// ParentMenu and SubMenu let items refer to one another, so a menu can nest one level of
	/// IconComboBoxItem under another.
	/// </summary>
	public class IconComboBoxItem : ComboBoxItem
	{
		/// <summary>
		/// 选中时的背景
		/// </summary>
		public static readonly DependencyProperty SelectedBackgroundProperty;

		/// <summary>
		/// 滑过时的背景
		/// </summary>
		public static readonly DependencyProperty MouseOverBackgroundProperty;

		/// <summary>
		/// 按下鼠标时的背景色
		/// </summary>
		public static readonly DependencyProperty MousePressBackgroundProperty;

		/// <summary>
		/// 图标对象
		/// </summary>
		public static readonly DependencyProperty IconProperty;

		/// <summary>
		/// 图标颜色画刷
		/// </summary>
		public static readonly DependencyProperty IconBrushProperty;

		/// <summary>
		/// 是否显示箭头
		/// </summary>
		public static readonly DependencyProperty ShowArrowProperty;

		/// <summary>
		/// 文本内容
		/// </summary>
		public static readonly DependencyProperty TextProperty;

		/// <summary>
		/// Hidden from debugger variable windows, as is the Click delegate below.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IconComboBoxItem _parentMenu;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RoutedEventHandler _click;

		/// <summary>
		/// A plain public field rather than a dependency property, so replacing the list or
		/// changing its contents raises no change notification for bindings.
		/// </summary>
		public List<MySubMenu> SubMenu;

		/// <summary>
		/// Wraps TextProperty, which is registered under nameof(Text) so that a rename keeps the
		/// two names in step.
		/// </summary>
		public string Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetValue(TextProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(TextProperty, value);
			}
		}

		public Brush SelectedBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(SelectedBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(SelectedBackgroundProperty, value);
			}
		}

		public Brush MouseOverBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(MouseOverBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(MouseOverBackgroundProperty, value);
			}
		}

		public Brush MousePressBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(MousePressBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(MousePressBackgroundProperty, value);
			}
		}

		public Brush IconBrush
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(IconBrushProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IconBrushProperty, value);
			}
		}

		public object Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetValue(IconProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IconProperty, value);
			}
		}

		/// <summary>
		/// Typed as Visibility rather than bool so a template can bind it straight to an element's
		/// Visibility; the registered default is Collapsed, so the arrow stays hidden until set.
		/// </summary>
		public Visibility ShowArrow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Visibility)GetValue(ShowArrowProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(ShowArrowProperty, value);
			}
		}

		/// <summary>
		/// 父菜单
		/// </summary>
		public IconComboBoxItem ParentMenu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _parentMenu;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				_parentMenu = value;
			}
		}

		/// <summary>
		/// Runs once per type before first use, so the static DependencyProperty fields are filled
		/// before any instance reads them.
		/// </summary>
		static IconComboBoxItem()
		{
			TextProperty = ControlExtend.RegisterProperty(nameof(Text), typeof(string), typeof(IconComboBoxItem));
			SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(IconComboBoxItem));
			MouseOverBackgroundProperty = ControlExtend.RegisterProperty("MouseOverBackground", typeof(Brush), typeof(IconComboBoxItem));
			MousePressBackgroundProperty = ControlExtend.RegisterProperty("MousePressBackground", typeof(Brush), typeof(IconComboBoxItem));
			IconBrushProperty = ControlExtend.RegisterProperty("IconBrush", typeof(Brush), typeof(IconComboBoxItem));
			IconProperty = ControlExtend.RegisterProperty(nameof(Icon), typeof(object), typeof(IconComboBoxItem));
			ShowArrowProperty = ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(IconComboBoxItem), Visibility.Collapsed);
			// Without this override WPF would apply ComboBoxItem's implicit style, and the icon,
			// arrow and brush properties would have no template to show them.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconComboBoxItem), new FrameworkPropertyMetadata(typeof(IconComboBoxItem)));
		}

		/// <summary>
		/// The Category attribute files the event under Behavior in a designer's property grid; add
		/// and remove are written out rather than generated.
		/// </summary>
		[Category("Behavior")]
		public event RoutedEventHandler Click
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_click += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_click -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IconComboBoxItem()
		{
		}

		/// <summary>
		/// A click on the item raises Click with the item as sender.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			_click?.Invoke(this, e);
		}

		/// <summary>
		/// Hangs mySubMenu under this item: it becomes one of SubMenu, this item its ParentMenu, and
		/// the arrow shows that the item opens a submenu.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOpenMenu(MySubMenu mySubMenu)
		{
			if (SubMenu == null)
			{
				SubMenu = new List<MySubMenu>();
			}
			SubMenu.Add(mySubMenu);
			mySubMenu.ParentMenu = this;
			ShowArrow = Visibility.Visible;
		}
	}

	/// <summary>
	/// A list entry showing a colour rectangle, text and an index, with flags for locking and for
	/// hiding the index or the colour.
	/// </summary>
	public class ColorItem : ListBoxItem
	{
		/// <summary>
		/// 索引属性
		/// </summary>
		public static readonly DependencyProperty IndexProperty;

		/// <summary>
		/// 选中时的背景属性
		/// </summary>
		public static readonly DependencyProperty SelectedBackgroundProperty;

		/// <summary>
		/// 鼠标滑过时的背景属性
		/// </summary>
		public static readonly DependencyProperty MouseOverBackgroundProperty;

		/// <summary>
		/// 按下时的背景属性
		/// </summary>
		public static readonly DependencyProperty MousePressBackgroundProperty;

		/// <summary>
		/// 矩形框颜色属性
		/// </summary>
		public static readonly DependencyProperty RectBrushProperty;

		/// <summary>
		/// 文本内容属性
		/// </summary>
		public static readonly DependencyProperty TextProperty;

		/// <summary>
		/// Registered with a default of false, while IsShowIndex and IsShowColor default to true,
		/// so a new item is unlocked and shows both.
		/// </summary>
		public static readonly DependencyProperty IsLockProperty;

		public static readonly DependencyProperty IsShowIndexProperty;

		public static readonly DependencyProperty IsShowColorProperty;

		public bool IsLock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsLockProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsLockProperty, value);
			}
		}

		public bool IsShowColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsShowColorProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsShowColorProperty, value);
			}
		}

		public bool IsShowIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (bool)GetValue(IsShowIndexProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IsShowIndexProperty, value);
			}
		}

		public string Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetValue(TextProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(TextProperty, value);
			}
		}

		public Brush SelectedBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(SelectedBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(SelectedBackgroundProperty, value);
			}
		}

		public Brush MouseOverBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(MouseOverBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(MouseOverBackgroundProperty, value);
			}
		}

		public Brush MousePressBackground
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(MousePressBackgroundProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(MousePressBackgroundProperty, value);
			}
		}

		public Brush RectBrush
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Brush)GetValue(RectBrushProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(RectBrushProperty, value);
			}
		}

		/// <summary>
		/// A string rather than a number, so a template can display it without a converter; callers
		/// pass text such as "3".
		/// </summary>
		public string Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetValue(IndexProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(IndexProperty, value);
			}
		}

		static ColorItem()
		{
			IsLockProperty = ControlExtend.RegisterProperty("IsLock", typeof(bool), typeof(ColorItem), false);
			IsShowIndexProperty = ControlExtend.RegisterProperty("IsShowIndex", typeof(bool), typeof(ColorItem), true);
			IsShowColorProperty = ControlExtend.RegisterProperty("IsShowColor", typeof(bool), typeof(ColorItem), true);
			TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(ColorItem));
			// The default "0" is a string to match the registered type; WPF rejects a registration
			// whose default value is not of the property type, so an int 0 here would throw in the
			// static constructor.
			IndexProperty = ControlExtend.RegisterProperty("Index", typeof(string), typeof(ColorItem), "0");
			SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(ColorItem));
			MouseOverBackgroundProperty = ControlExtend.RegisterProperty("MouseOverBackground", typeof(Brush), typeof(ColorItem));
			MousePressBackgroundProperty = ControlExtend.RegisterProperty("MousePressBackground", typeof(Brush), typeof(ColorItem));
			RectBrushProperty = ControlExtend.RegisterProperty("RectBrush", typeof(Brush), typeof(ColorItem));
			// Same reason as for IconComboBoxItem: the lookup then uses a style keyed by ColorItem
			// instead of ListBoxItem's.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorItem), new FrameworkPropertyMetadata(typeof(ColorItem)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorItem()
		{
			AddHandler(MouseLeftButtonUpEvent, new RoutedEventHandler(OnItemEvent), true);
		}

		/// <summary>
		/// Its signature matches RoutedEventHandler, so it can be attached to any routed event on
		/// the item.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnItemEvent(object s, RoutedEventArgs e)
		{
			ItemClick?.Invoke(this);
		}

		// PC preset dialog
		/// <summary>The preset the item stands for (its number, from 1; 0: none).</summary>
		public int PresentChannel;

		/// <summary>Raised with the item when it is clicked.</summary>
		public event Action<object> ItemClick;

		/// <summary>Marks the item as the current one, its rectangle in the colour colorName (none: empty), or as not current.</summary>
		public void ApplyColor(bool isCurrent, DevOperate.ColorName? colorName)
		{
			RectBrush = isCurrent && colorName != null ? (Brush)new BrushConverter().ConvertFromString(colorName.ToString()) : null;
			FontWeight = isCurrent ? FontWeights.Bold : FontWeights.Normal;
		}
	}
}
