// Stand-in: a small replacement of the outside control library MyProgressBar (the signal level
// bar of the main window), with the members the program sets. It draws the bar, solid or in
// dashes, horizontal or vertical.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyProgressBar
{
    public class MyProgressBar : Control
    {
        public enum FillStyles { Solid, Dashed }
        public enum OrientationStyles { Horizontal, Vertical }

        private int fValue;
        private int fMinimum;
        private int fMaximum = 100;
        private Color fBarColor = Color.Green;
        private Color fBorderColor = Color.Black;

        public MyProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            DashesCount = 10;
            Step = 10;
        }

        public Color BarColor { get { return fBarColor; } set { fBarColor = value; Invalidate(); } }
        public Color BorderColor { get { return fBorderColor; } set { fBorderColor = value; Invalidate(); } }
        public int DashesCount { get; set; }
        public FillStyles FillStyle { get; set; }
        public OrientationStyles OrientationStyle { get; set; }
        public int Step { get; set; }
        public int Minimum { get { return fMinimum; } set { fMinimum = value; Invalidate(); } }
        public int Maximum { get { return fMaximum; } set { fMaximum = value; Invalidate(); } }

        public int Value
        {
            get { return fValue; }
            set { fValue = Math.Max(fMinimum, Math.Min(fMaximum, value)); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width < 3 || Height < 3) return;
            Rectangle inner = new Rectangle(1, 1, Width - 2, Height - 2);
            float part = fMaximum > fMinimum ? (float)(fValue - fMinimum) / (fMaximum - fMinimum) : 0;
            bool vertical = OrientationStyle == OrientationStyles.Vertical;
            int length = vertical ? inner.Height : inner.Width;
            int filled = (int)(length * part);
            using (SolidBrush brush = new SolidBrush(Enabled ? fBarColor : SystemColors.ControlDark))
            {
                int dashes = FillStyle == FillStyles.Dashed ? Math.Max(1, DashesCount) : 1;
                float dash = (float)length / dashes;
                for (int i = 0; i < dashes && i * dash < filled; i++)
                {
                    float from = i * dash;
                    float size = Math.Min(filled - from, dashes > 1 ? dash - 1 : dash);
                    if (size <= 0) continue;
                    if (vertical) e.Graphics.FillRectangle(brush, inner.Left, inner.Bottom - from - size, inner.Width, size);
                    else e.Graphics.FillRectangle(brush, inner.Left + from, inner.Top, size, inner.Height);
                }
            }
            using (Pen pen = new Pen(fBorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
