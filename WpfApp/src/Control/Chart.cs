using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// The curve chart of the AGC page: lines over levels 0 to Maximum (left to right, bottom to top).
    /// Points 0 and 1 are the ends of a curve the page draws, each dragged anywhere; points 2 to 4 the
    /// attack, target and release lines, set from their parameters (value / 256) and dragged across:
    /// PointMoved gives the point and where it is (in levels), update false while it moves and true
    /// where it is let go.
    /// </summary>
    public class Chart : UserControl
    {
        private static readonly string[] points = { "", "", "Attack", "Target", "Release" };
        private readonly Canvas canvas = new Canvas { Width = 100, Height = 100, Background = Brushes.Transparent };
        private int moving = -1;
        private Line curve;

        /// <summary>The chart's lines by name: its attack, target and release lines and the curves the page draws.</summary>
        public readonly Dictionary<string, Line> linesDic = new Dictionary<string, Line>();

        public event Action<int, Point, bool> PointMoved;

        public Chart()
        {
            Content = new Viewbox { Stretch = Stretch.Fill, Child = canvas };
            canvas.MouseMove += (s, e) => Move(e, false);
            canvas.MouseLeftButtonUp += (s, e) => Move(e, true);
        }

        /// <summary>The highest level (the lowest is 0).</summary>
        public double Maximum
        {
            get { return canvas.Width; }
            set { canvas.Width = canvas.Height = value; }
        }

        public bool IsPointMoving
        {
            get { return moving >= 0; }
        }

        /// <summary>The line named name, added to the chart the first time it is asked for.</summary>
        public Line GetLine(string name)
        {
            Line line;
            if (!linesDic.TryGetValue(name, out line))
            {
                linesDic[name] = line = new Line { Stroke = Brushes.Orange, StrokeThickness = 1 };
                canvas.Children.Add(line);
                int idx = Array.IndexOf(points, name);
                // a curve (no point of its own) is taken by its nearer end
                line.MouseLeftButtonDown += (s, e) =>
                {
                    Point at = e.GetPosition(canvas);
                    moving = idx >= 2 ? idx : (at - new Point(line.X1, line.Y1)).Length <= (at - new Point(line.X2, line.Y2)).Length ? 0 : 1;
                    curve = line;
                    canvas.CaptureMouse();
                };
            }
            return line;
        }

        /// <summary>The line from a to b (in levels).</summary>
        public void SetLine(Line line, Point a, Point b)
        {
            line.X1 = a.X;
            line.Y1 = Maximum - a.Y;
            line.X2 = b.X;
            line.Y2 = Maximum - b.Y;
        }

        public void SetAttackLine(Param p, bool show)
        {
            SetLevelLine("Attack", p, show);
        }

        public void SetTargetLine(Param p, bool show)
        {
            SetLevelLine("Target", p, show);
        }

        public void SetReleaseLine(Param p, bool show)
        {
            SetLevelLine("Release", p, show);
        }

        public void Enabled(bool enabled)
        {
            IsEnabled = enabled;
        }

        private void SetLevelLine(string name, Param p, bool show)
        {
            Line line = GetLine(name);
            SetLine(line, new Point(p.Value / 256.0, 0), new Point(p.Value / 256.0, Maximum));
            line.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Move(MouseEventArgs e, bool update)
        {
            if (moving < 0)
                return;
            int idx = moving;
            Point at = e.GetPosition(canvas);
            Point pos = new Point(Math.Max(0, Math.Min(Maximum, at.X)), idx >= 2 ? 0 : Math.Max(0, Math.Min(Maximum, Maximum - at.Y)));
            if (idx >= 2)
                SetLine(linesDic[points[idx]], pos, new Point(pos.X, Maximum));
            else if (idx == 0)
                SetLine(curve, pos, new Point(curve.X2, Maximum - curve.Y2));
            else
                SetLine(curve, new Point(curve.X1, Maximum - curve.Y1), pos);
            if (update)
            {
                moving = -1;
                canvas.ReleaseMouseCapture();
            }
            PointMoved?.Invoke(idx, pos, update);
        }
    }
}
