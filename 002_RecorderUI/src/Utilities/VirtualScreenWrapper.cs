/*
 * Returns ObsaDex.Win32.VirtualScreen.Rect through the IVirtualScreen interface.
 */
using System.Windows;

namespace RecorderUI.Utilities
{
	public class VirtualScreenWrapper : IVirtualScreen
	{
		public Rect GetRect()
		{
			return ObsaDex.Win32.VirtualScreen.Rect;
		}
	}
}
