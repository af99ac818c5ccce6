/*
 * Ranks password strength in five ordered levels, VeryWeak (0) to VeryStrong (4).
 */
namespace Rentano.Utils.Encryption
{
	public enum PasswordStrength : int
	{
		VeryWeak = 0,
		Weak = 1,
		Moderate = 2,
		Strong = 3,
		VeryStrong = 4
	}
}
