/*
 * Grades validation messages as Error (0), Info (1) or Warning (2).
 */
namespace Rentano.Utils.XmlValidator
{
	public enum ValidationMessageLevel : int
	{
		Error = 0,
		Info = 1,
		Warning = 2
	}
}
