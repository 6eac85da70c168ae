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

		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string GroupText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
		}

		public static Cursor FistCursor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroupDeviceBox()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResizeContent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddItem(DeviceItem ctrl)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveItem(DeviceItem ctrl)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_OnDrop(object sender, DragEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContentStackPanel_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
		}
	}
}
