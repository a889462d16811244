using System.Windows;

namespace RecorderUI.Utilities
{
	public interface IVirtualScreen
	{
		/// <summary>
		/// The Rect's units and origin are whatever the implementing class chooses.
		/// </summary>
		Rect GetRect();
	}
}
