/*
 * A user control that pairs a SelectableButton with a TextBlock, declaring both as private fields
 * and offering read-only Btn and Txt properties for outside code.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
	public class EQButton : UserControl
	{
		private SelectableButton _Btn;

		private TextBlock _Txt;

		public SelectableButton Btn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public TextBlock Txt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EQButton()
		{
		}
	}
}
