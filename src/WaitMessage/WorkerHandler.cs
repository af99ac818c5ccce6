/*
 * Defines a worker callback that receives an IWaitStatus for reporting messages.
 */
namespace Rentano.Utils.WaitMessage
{
	public delegate void WorkerHandler( IWaitStatus waitStatus );
}
