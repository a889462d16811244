/*
 * Clamps a Rect's size between a minimum and a maximum, keeping its position, with the maximum
 * winning on conflict, and converts System.Drawing rectangles into WPF Rects.
 */
using System;
using System.Drawing;
using System.Windows;
using Size = System.Windows.Size;

namespace RecorderUI.Utilities
{
	public static class ExtensionMethods
	{
		public static Rect ClampSize(this Rect rect, Size minSize, Size maxSize)
		{
			return new Rect(rect.X, rect.Y, Math.Min(maxSize.Width, Math.Max(minSize.Width, rect.Width)),
				Math.Min(maxSize.Height, Math.Max(minSize.Height, rect.Height)));
		}

		public static Rect ToRect(this Rectangle rect)
		{
			return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}
