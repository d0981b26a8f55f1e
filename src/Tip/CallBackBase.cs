/*
 * Base for callback classes, sharing one static UITipBoard reference.
 */
namespace Tip
{
	class CallBackBase
	{
		public static UITipBoard ui;

		protected CallBackBase()
		{
		}
	}
}
