using System.Windows.Controls;
using System.Windows;

namespace RecorderUI
{
	/// <summary>
	/// Interaction logic for Spinner.xaml
	/// </summary>
	public partial class Spinner : UserControl
	{
		/// <summary>
		/// Hosts twelve ellipses declared in XAML; this class adds no behaviour of its own.
		/// </summary>
		public Spinner()
		{
			InitializeComponent();
		}
	}
}
