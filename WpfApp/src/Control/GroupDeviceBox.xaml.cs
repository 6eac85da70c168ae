/*
 * A collapsible group panel: its markup shows a header with an arrow and a name, and a content
 * stack panel that is collapsed whenever the control's IsChecked is false. A click on the header
 * arrow or on the content area invokes the DataContext's TrangCommand with the current data item.
 * The content panel has AllowDrop set, and its size-change, preview-mouse-move, drop and
 * give-feedback events are wired to the handlers here. Devices are tracked both as a list of
 * strings and as a map from string to DeviceItem.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace WpfApp.Control
{
	public partial class GroupDeviceBox : UserControl
	{
		public List<string> GuidList;

		/// <summary>
		/// Keyed by string, so each key holds at most one DeviceItem; assigning through the indexer
		/// with an existing key replaces the old item, while Add with that key throws.
		/// </summary>
		public Dictionary<string, DeviceItem> DeviceMap;

		private bool _isOpen;

		/// <summary>
		/// Static, so one cursor is shared by every group box; the markup reads it through
		/// FistCursor with x:Static for the header arrow while IEnabled.IsChecked is true.
		/// </summary>
		private static Cursor _fistCursor;

		/// <summary>
		/// Whether the devices show: the arrow turns to match, and the box grows to its content or
		/// shrinks to its header.
		/// </summary>
		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isOpen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isOpen = value;
				trangOpen.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
				trangClose.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
				ResizeContent();
			}
		}

		public string GroupText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return txtName.Text;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				txtName.Text = value;
			}
		}

		/// <summary>Number of devices in the box.</summary>
		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GuidList.Count;
			}
		}

		/// <summary>
		/// The grabbing cursor, made on first read: the stock SizeAll cursor.
		/// </summary>
		public static Cursor FistCursor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_fistCursor == null)
				{
					_fistCursor = Cursors.SizeAll;
				}
				return _fistCursor;
			}
		}

		/// <summary>The box starts empty and open.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroupDeviceBox()
		{
			GuidList = new List<string>();
			DeviceMap = new Dictionary<string, DeviceItem>();
			InitializeComponent();
			IsOpen = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ResizeContent();
		}

		/// <summary>
		/// Animates the box's height to its header, plus the devices while it is open; the border
		/// clips what does not fit.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResizeContent()
		{
			// the border's top line, the header, and the devices while open
			double height = 1 + grdHeader.Height + (_isOpen ? ContentStackPanel.ActualHeight : 0);
			BeginAnimation(HeightProperty, new DoubleAnimation(height, new Duration(System.TimeSpan.FromMilliseconds(200))));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			IsOpen = !IsOpen;
		}

		/// <summary>
		/// Adds a device at the end; a device already in the box is not added again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddItem(DeviceItem ctrl)
		{
			if (DeviceMap.ContainsKey(ctrl.Guid))
			{
				return;
			}
			GuidList.Add(ctrl.Guid);
			DeviceMap[ctrl.Guid] = ctrl;
			ContentStackPanel.Children.Add(ctrl);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveItem(DeviceItem ctrl)
		{
			GuidList.Remove(ctrl.Guid);
			DeviceMap.Remove(ctrl.Guid);
			ContentStackPanel.Children.Remove(ctrl);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Clear()
		{
			GuidList.Clear();
			DeviceMap.Clear();
			ContentStackPanel.Children.Clear();
		}

		/// <summary>
		/// Dragging a device with the left button held starts moving it within the box.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			DeviceItem item = Utils.FindVisualParent<DeviceItem>(e.OriginalSource as DependencyObject);
			if (item != null && DeviceMap.ContainsKey(item.Guid))
			{
				DragDrop.DoDragDrop(item, item, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// A device dropped on another one of this box takes that one's place; the order of
		/// GuidList follows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_OnDrop(object sender, DragEventArgs e)
		{
			DeviceItem item = e.Data.GetData(typeof(DeviceItem)) as DeviceItem;
			DeviceItem target = Utils.FindVisualParent<DeviceItem>(e.OriginalSource as DependencyObject);
			if (item == null || target == null || item == target || !DeviceMap.ContainsKey(item.Guid) || !DeviceMap.ContainsKey(target.Guid))
			{
				return;
			}
			int index = ContentStackPanel.Children.IndexOf(target);
			ContentStackPanel.Children.Remove(item);
			ContentStackPanel.Children.Insert(index, item);
			GuidList.Remove(item.Guid);
			GuidList.Insert(index, item.Guid);
		}

		/// <summary>While a device is dragged the pointer is the grabbing cursor.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = false;
			Mouse.SetCursor(FistCursor);
			e.Handled = true;
		}
	}
}
