/*
 * Carries an integer color value together with delete and force flags.
 */
namespace ucNotebook.Views
{
public class ColorParam
	{
		public int smartcolor;

		public bool bdelete;

		public bool bForce;
	}
}
