/*
 * A user control that pairs a SelectableButton with a TextBlock, its view holding both as private fields
 * and offering read-only Btn and Txt properties for outside code.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
	public partial class EQButton : UserControl
	{
		public SelectableButton Btn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Btn;
			}
		}

		public TextBlock Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Txt;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EQButton()
		{
			InitializeComponent();
		}

		// output pages
		/// <summary>The group model the button belongs to (GroupTask.GetGroupProperty).</summary>
		public string Model { get; set; }
	}
}
