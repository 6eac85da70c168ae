using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>The lists the dialogs' combo boxes show: each item a Grid with its text, holding its value in Tag.</summary>
    public static class WPFExtension
    {
        /// <summary>The baud rates a serial link takes.</summary>
        public static readonly int[] Bautes = { 9600, 19200, 38400, 57600, 115200 };

        /// <summary>An item showing text and holding tag; a combo box finds it by text (TextSearch).</summary>
        public static Grid GridItem(string text, object tag)
        {
            Grid item = new Grid { Tag = tag };
            item.Children.Add(new TextBlock { Text = text });
            TextSearch.SetText(item, text);
            return item;
        }

        /// <summary>The serial ports of this PC.</summary>
        public static List<Grid> GetPortNameGridList()
        {
            return SerialPort.GetPortNames().Select(p => GridItem(p, p)).ToList();
        }

        public static List<Grid> GetBauteGridList()
        {
            return Bautes.Select(b => GridItem(b.ToString(), b)).ToList();
        }
    }
}
