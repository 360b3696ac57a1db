/*
 * Keeps a fixed set of batch actions and runs one against a connection, returning a failed result
 * instead of running it when its precondition refuses.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class BatchActionManager
    {
        private static readonly List<BaseBatchAction> batchActions;

        /// <summary>
        /// The list is filled once here; Actions hands out a copy, so callers can't add or remove
        /// actions.
        /// </summary>
        static BatchActionManager()
        {
            batchActions = new List<BaseBatchAction>();
            batchActions.Add(new BatchActionAutomaticWeb());
        }

        public static BaseBatchAction[] Actions => batchActions.ToArray();

        /// <summary>
        /// CanExecute is asked first; when it refuses, Execute is never called and the result
        /// carries Fail, a generic message and the connection's ID.
        /// </summary>
        public static BatchActionResult ExecuteBatchAction(BaseBatchAction baseBatchAction, Connection connection, BatchActionParameter batchActionParameter)
        {
            if (baseBatchAction.CanExecute(connection, batchActionParameter))
            {
                return baseBatchAction.Execute(connection, batchActionParameter);
            }
            else
            {
                return new BatchActionResult
                {
                    Status = RemoteDesktopManager.BatchActionResultStatus.Fail,
                    Message = Daldevel.RemoteDesktopManager.Properties.MsgResources.BatchActionCouldNotBeExecuted,
                    ConnectionId = connection.ID
                };
            }
        }
    }
}
