/*
 * Describes a runnable data operation that reports progress counts, holds child operations and
 * returns a result.
 */
using RENMENO.EvbeZa.Common;


namespace EvbeZa.DataExchange
{
    public interface IDataOperation
    {
        int ItemsToProcess { get; }

        int ItemsProcessed { get; }

        NotifyingArrayList<IDataOperation> Operations { get; }

        DataOperationResult ExecuteOperation();
    }
}
