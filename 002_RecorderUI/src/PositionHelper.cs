/*
 * Computes the window rectangle for a picture-in-picture preview placed in a corner of a
 * selection.
 */
using System;
using System.Windows;

namespace RecorderUI;

public class PositionHelper
{
    /// <summary>
    /// Example: a 1000x500 selection at (0,0), scale 0.25 and aspect 16:9 give a 250x125 box and
    /// candidates of height 140.6 and width 222.2; the minimums leave 222.2x125, and BottomRight
    /// puts it at (765.8, 363) with the default margin of 12.
    /// </summary>
    public static Rect GetPosition(Rect selection, PipPlacement placement, double scale, Size aspectRatio, double margin = 12)
    {
        if (placement == PipPlacement.Hidden)
        {
            // Hidden returns the selection unchanged.
            return selection;
        }

        // Default to 4:3 so that we have a non-zero aspect ratio
        if (aspectRatio.Width <= 0 || aspectRatio.Height <= 0)
        {
            aspectRatio = new Size(4, 3);
        }

        // Scale by screen
        var size = new Size(selection.Width * scale, selection.Height * scale);

        // Uniform scale
        var height = size.Width * ((float)aspectRatio.Height / (float)aspectRatio.Width);
        var width = size.Height * ((float)aspectRatio.Width / (float)aspectRatio.Height);

        // Each candidate is capped by the box, so the result fits inside it and keeps the aspect
        // ratio.
        height = Math.Min(height, size.Height);
        width = Math.Min(width, size.Width);

        // Determine the size and left / top
        Rect windowPosition = new Rect(selection.Left + margin, selection.Top + margin, width, height);

        // TopLeft and BottomLeft keep the left-margin X set above.
        if (placement == PipPlacement.BottomRight || placement == PipPlacement.TopRight)
        {
            windowPosition.X = selection.Right - windowPosition.Width - margin;
        }

        if (placement == PipPlacement.BottomLeft || placement == PipPlacement.BottomRight)
        {
            windowPosition.Y = selection.Bottom - windowPosition.Height - margin;
        }

        return windowPosition;
    }
}
