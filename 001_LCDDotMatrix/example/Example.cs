using System.Drawing;
using System.Windows.Forms;
using LCDDotMatrix;

// Puts two LCD lines on a form: a fitting one that stays, a long one that scrolls back and forth.
static class Example
{
    static void Main()
    {
        Form form = new Form { Text = "LCDDotMatrix example", ClientSize = new Size(460, 60), BackColor = Color.Maroon };
        form.Controls.Add(new LCD { Location = new Point(10, 10), Size = new Size(440, 16), DisplayColCount = 36, DisplayText = "00:01:23 <> 00:04:56 Hello, World!" });
        form.Controls.Add(new LCD { Location = new Point(10, 34), Size = new Size(440, 16), DisplayColCount = 36, DisplayText = "A long line: abcdefghijklmnopqrstuvwxyz ABCDEFGHIJKLMNOPQRSTUVWXYZ 0123456789 !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~" });
        Application.Run(form);
    }
}
