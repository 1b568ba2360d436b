/*
 * Subclasses Entry without adding any members or behavior of its own.
 */
using Xamarin.Forms;

namespace branoria
{
	public class NoHelperEntry : Entry
	{
		public NoHelperEntry() {

		}
	}


}
