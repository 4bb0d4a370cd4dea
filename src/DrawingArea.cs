using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Design;

public abstract class DrawingArea : Panel
{
    public DrawingArea() { }

    protected abstract void OnDraw();

    /// <summary>
    /// Set on each OnPaint and valid only during that paint; null before the first paint, so the
    /// instance DrawText overloads belong inside OnDraw.
    /// </summary>
    protected Graphics graphics; // member variable for graphics

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams c = base.CreateParams;
            // Marks the window transparent; with the empty OnPaintBackground, what lies behind the
            // panel stays visible instead of being cleared.
            c.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT
            return c;
        }
    }

    /// <summary>
    /// Empty so no background is painted before OnDraw.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // store e.graphics in member variable
        graphics = e.Graphics;

        // configure graphics
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        graphics.SmoothingMode = SmoothingMode.HighQuality;

        // call derived class draw routine
        OnDraw();
    }
	
	// simple interface for font drawing routine
	protected void DrawText(string text, Point position) {
		DrawText(graphics, text, "Consolas", 8.25F, FontStyle.Regular, Brushes.Black, position);
	}
	protected void DrawText(string text, Brush color, Point position) {
		DrawText(graphics, text, "Consolas", 8.25F, FontStyle.Regular, color, position);
	}
    protected void DrawText(string text, FontStyle style, Point position) {
		DrawText(graphics, text, "Consolas", 8.25F, style, Brushes.Black, position);
	}
    protected void DrawText(string text, FontStyle style, Brush color, Point position) {
		DrawText(graphics, text, "Consolas", 8.25F, style, color, position);
	}
    protected void DrawText(string text, float fontSize, FontStyle style, Brush color, Point position) {
		DrawText(graphics, text, "Consolas", fontSize, style, color, position);
	}
	protected void DrawText(string text, string fontFamily, float fontSize, FontStyle style, Brush color, Point position) {
        DrawText(graphics, text, fontFamily, fontSize, style, color, position);
    }
	
	// generalized font drawing routine
    public static void DrawText(Graphics graphics, string text, string fontFamily, float fontSize, FontStyle style, Brush color, Point position) {
		// configure font
		Font font = new Font( fontFamily, fontSize, style);
		
		// measure string (to determine box size)
		SizeF sizeF = graphics.MeasureString(text, font);
		
		// convert to ints
		int x = (int)Math.Ceiling((double)sizeF.Width);
        // Rounds up so the layout rectangle is never smaller than the measured text: 40.2 x 13.1
        // becomes 41 x 14, so the last glyphs are not wrapped or clipped.
        int y = (int)Math.Ceiling((double)sizeF.Height);
		Size size = new Size(x, y);
		
		// create rectangle to format text
		Rectangle rectangle = new Rectangle(position, size);
	
		// draw string in rectangle
		graphics.DrawString(text, font, color, rectangle);	
	}
}
