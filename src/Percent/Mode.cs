/*
 * Offers two directions, VERTICAL and HORIZONTAL.
 */
namespace Percent{

	public enum Mode{VERTICAL,HORIZONTAL}
}
