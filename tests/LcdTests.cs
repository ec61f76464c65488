using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using LCDDotMatrix;
using Xunit;

namespace PRINODOR.Tests
{
    public class LcdTests
    {
        static readonly int On = Color.Red.ToArgb(), Off = Color.FromArgb(64, 0, 0).ToArgb();

        static int Pixel(LCD lcd, int x, int y)
        {
            using (Bitmap b = new Bitmap(lcd.Width, lcd.Height))
            {
                lcd.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                return b.GetPixel(x, y).ToArgb();
            }
        }

        // dot (x, y) of the display: 1-px dots with 1-px spacing, so a dot every 2 px
        static int Dot(LCD lcd, int x, int y)
        {
            return Pixel(lcd, x * 2, y * 2);
        }

        [Fact]
        public void TextLightsItsGlyphDotsAndScrollsADotColumnATick()
        {
            using (Form form = new Form())
            {
                // as frmMain sets lcd1..lcd5; "H" is 7F 08 08 08 7F: columns 0 and 4 full, 1-3 only the middle row
                LCD lcd = new LCD { ActiveDot = Color.Red, InactiveDot = Color.FromArgb(64, 0, 0), BackgroundColor = Color.Maroon,
                    DisplayColCount = 36, DotSpacing = true, PixelSize = new Size(1, 1), Spacing = new Size(1, 1),
                    Size = new Size(484, 16), BouncePause = 0, ScrollInterval = 400, DisplayText = "H" + new string('-', 40) };
                form.Controls.Add(lcd);
                form.Show();
                Assert.Equal(On, Dot(lcd, 0, 0));
                Assert.Equal(Off, Dot(lcd, 3, 0));
                Assert.Equal(On, Dot(lcd, 3, 3));
                Assert.Equal(Color.Maroon.ToArgb(), Pixel(lcd, 1, 1));

                // the first tick shifts the line one dot column left: column 1 of "H" at the left edge
                Stopwatch sw = Stopwatch.StartNew();
                while (Dot(lcd, 0, 0) == On && sw.ElapsedMilliseconds < 3000)
                    Application.DoEvents();
                Assert.Equal(Off, Dot(lcd, 0, 0));
                Assert.Equal(On, Dot(lcd, 0, 3));
                Assert.Equal(On, Dot(lcd, 3, 0));

                // the same text again (lcd5 gets it 10 times a second) keeps the scroll position
                lcd.DisplayText = "H" + new string('-', 40);
                Assert.Equal(On, Dot(lcd, 3, 0));
            }
        }
    }
}
