/*
 * Draws a bundled image twice: full size at the origin, then at three-quarter scale offset by 50
 * pixels, showing a message box if drawing fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BoltConfig.Properties;

internal class LogoPanel : DrawingArea
{
    protected override void OnDraw()
    {
        try
        {
            var image = Resources.COR_syrorix_18_03_wordmark_black_225x54;
            Size size2 = image.Size;
            int width = size2.Width;
            size2 = image.Size;
            int height = size2.Height;
            Rectangle source = new Rectangle(0, 0, width, height);
            // Casting truncates, so a width of 225 gives 168, not 168.75.
            Rectangle dest = new Rectangle(50, 50, (int)(0.75 * width), (int)(0.75 * height));
            graphics.DrawImage(image, source);
            graphics.DrawImage(image, dest);
        }
        catch (Exception ex)
        {
            // Appends the exception text to a looked-up message.
            MessageBox.Show(ResourceStrings.LookupString(244527) + ex.Message, ResourceStrings.LookupString(244419), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
