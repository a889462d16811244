using System.Windows;

namespace RecorderUI.Utilities
{
	public static class DependencyObjectExtensions
	{
		/// <summary>
		///     Generic get value call to remove the need of type conversion from an object.
		///     See http://www.codeproject.com/KB/WPF/DependencyPropertyAdvanced.aspx for an example
		///     and an explanation".
		/// </summary>
		/// <typeparam name="T">Type to save from typeconversion</typeparam>
		/// <param name="obj">Dependency Object that has the dependency property</param>
		/// <param name="dp">Dependency property</param>
		/// <returns>Value of dependency property</returns>
		public static T GetValue<T>(this DependencyObject obj, DependencyProperty dp)
		{
			// The direct cast throws InvalidCastException on a type mismatch. Casting an unset or
			// null value to a value type throws rather than returning a default.
			return (T)obj.GetValue(dp);
		}
	}
}
