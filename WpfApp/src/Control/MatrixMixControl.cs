using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// One matrix of the matrix mix page (Index: which one): a cell for each input (row) and output
    /// (column); a selected cell mixes the input into the output. A click on a cell switches it on
    /// the current device; Reset shows what a device's data holds.
    /// </summary>
    public class MatrixMixControl : UserControl
    {
        public const int Inputs = 16, Outputs = 16;

        private readonly SelectableButton[,] cells = new SelectableButton[Inputs, Outputs];

        public MatrixMixControl()
        {
            UniformGrid grid = new UniformGrid { Rows = Inputs, Columns = Outputs };
            for (int i = 0; i < Inputs; i++)
                for (int o = 0; o < Outputs; o++)
                {
                    int input = i, output = o;
                    SelectableButton cell = new SelectableButton { ClickToSelect = false, MinWidth = 16, MinHeight = 16 };
                    cell.Click += (s, e) =>
                    {
                        DevMess mess = DevDataOpr.Instance.CurDevMess;
                        if (mess == null)
                            return;
                        cell.IsSelected = !cell.IsSelected;
                        mess.SetMatrixCell(Index, input, output, cell.IsSelected);
                    };
                    cells[i, o] = cell;
                    grid.Children.Add(cell);
                }
            Content = grid;
        }

        /// <summary>The matrix it shows, from 0.</summary>
        public int Index { get; set; }

        /// <summary>Shows the cells as mess holds them.</summary>
        public void Reset(DevMess mess)
        {
            for (int i = 0; i < Inputs; i++)
                for (int o = 0; o < Outputs; o++)
                    cells[i, o].IsSelected = mess.GetMatrixCell(Index, i, o);
        }
    }
}
