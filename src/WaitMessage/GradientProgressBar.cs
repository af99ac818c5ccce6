using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Rentano.Utils.WaitMessage
{
    /// <summary>
    /// A bar of unknown progress: a gradient from GradientColor1 to GradientColor2 and back moves
    /// across it by Speed pixels every Interval milliseconds while the control is enabled.
    /// </summary>
    public class GradientProgressBar : Control
    {
        private readonly Timer _timer = new Timer();
        private Color _gradientColor1 = SystemColors.Highlight;
        private Color _gradientColor2 = SystemColors.Window;
        private int _speed = 1;
        private int _offset;

        public GradientProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            _timer.Tick += OnTimerTick;
            _timer.Enabled = Enabled;
        }

        public Color GradientColor1
        {
            get { return _gradientColor1; }
            set { _gradientColor1 = value; Invalidate(); }
        }

        public Color GradientColor2
        {
            get { return _gradientColor2; }
            set { _gradientColor2 = value; Invalidate(); }
        }

        /// <summary>
        /// Milliseconds between two steps of the animation.
        /// </summary>
        public int Interval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        /// <summary>
        /// Pixels the gradient moves in one step.
        /// </summary>
        public int Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            _timer.Enabled = Enabled;
            base.OnEnabledChanged(e);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            _offset = (_offset + _speed) % Math.Max(1, 2 * Width);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0 || Height <= 0)
                return;

            // One period of the gradient is twice the width: colour 1 to colour 2 and back.
            using (var brush = new LinearGradientBrush(new Rectangle(_offset - Width, 0, Width, Height),
                                                       _gradientColor1, _gradientColor2, LinearGradientMode.Horizontal))
            {
                brush.WrapMode = WrapMode.TileFlipX;
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
