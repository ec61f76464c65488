// Stand-in for the Glass button control (outside code): a Button that draws an inner and an outer
// border in the colours set, and a glow border while the mouse is over it.
using System.Drawing;
using System.Windows.Forms;

namespace Glass
{
    public class GlassButton : Button
    {
        private Color m_GlowColor = Color.White;
        private Color m_InnerBorderColor = Color.Black;
        private Color m_OuterBorderColor = Color.White;
        private bool m_Hot = false;

        public GlassButton()
        {
            // a glass button is dark: its text is light
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        public Color GlowColor
        {
            get { return m_GlowColor; }
            set { m_GlowColor = value; Invalidate(); }
        }

        public Color InnerBorderColor
        {
            get { return m_InnerBorderColor; }
            set { m_InnerBorderColor = value; Invalidate(); }
        }

        public Color OuterBorderColor
        {
            get { return m_OuterBorderColor; }
            set { m_OuterBorderColor = value; Invalidate(); }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            m_Hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            m_Hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (Pen outer = new Pen(m_OuterBorderColor))
                e.Graphics.DrawRectangle(outer, r);
            r.Inflate(-1, -1);
            using (Pen inner = new Pen(m_Hot && Enabled ? m_GlowColor : m_InnerBorderColor))
                e.Graphics.DrawRectangle(inner, r);
        }
    }
}
