/*
 * Binding subclass that adds no members and behaves exactly like Binding.
 */
using System.Windows.Data;

namespace ELRIVEL.Controls.Primitives
{
	public class TendGridDataBinding : Binding
	{
		public TendGridDataBinding()
			: base()
		{

		}
	}
}
