/*
 * Declares a contract for turning byte arrays into strings and back.
 */
namespace Rentano.Utils.Encryption
{
	public interface IEncoder
	{
		string ToString(byte[] source);
		byte[] FromString( string source );
	}
}
