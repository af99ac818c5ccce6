/*
 * Declares object round-trips through files and strings; generic reads return reference types.
 */
namespace Rentano.Utils.Text
{
	public interface IObjectSerialization
	{
		T FileToObject<T>( string fileName ) where T : class;
		void ObjectToFile( string fileName, object obj );
		string ObjectToString( object obj );
		T StringToObject<T>( string base64 ) where T : class;
	}
}
