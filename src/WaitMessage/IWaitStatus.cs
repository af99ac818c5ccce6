/*
 * Exposes one read-write Message string through which waiting work reports status.
 */
namespace Rentano.Utils.WaitMessage
{
	public interface IWaitStatus
	{
		string Message
		{
			get;
			set;
		}
	}
}
