/*
 * Batch action that, for each web connection, writes fixed tokens into the username and password
 * control ids used for autofill. It then saves the connection inside a data-source batch and
 * refreshes the main view. Only connections of type Web pass CanExecute, and the base Setup and
 * Commit are used unchanged.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionAutomaticWeb : BaseBatchAction
    {
        public BatchActionAutomaticWeb()
        {
            SmallImage = ImageResources.BatchActionAutomaticAutofillWebSmall;
            LargeImage = ImageResources.BatchActionAutomaticAutofillWebLarge;
        }

        public override BatchActionCategory Category
        {
            get
            {
                return BatchActionCategory.Web;
            }
        }

        public override string Name
        {
            get
            {
                return UIResources.mnuAutomaticAutofillWeb;
            }
        }

        /// <summary>
        /// Accepts only Web connections; connections of every other type are left untouched by the
        /// batch.
        /// </summary>
        public override bool CanExecute(Connection connection, BatchActionParameter batchActionParameter)
        {
            return connection.ConnectionType == ConnectionType.Web;
        }

        public override BatchActionResult Execute(Connection connection, BatchActionParameter batchActionParameter)
        {
            // The result is tied to the connection's ID so the results display can match each
            // outcome to its connection.
            var result = new BatchActionResult();
            result.ConnectionId = connection.ID;
            result.Status = BatchActionResultStatus.Error;
            // BeginBatch is paired with EndBatch in the finally block, so the batch is closed even
            // if the save throws. In that case the exception still propagates and the result is
            // not returned.
            ConnectionManager.DataSource.BeginBatch();
            try
            {
                connection.Web.UserNameControlId = "[UserName]";
                connection.Web.PasswordControlId = "[Password]";
                ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, null, true, true);
                result.Status = BatchActionResultStatus.Success;
            }
            finally
            {
                ConnectionManager.DataSource.EndBatch();
            }

            // The view is refreshed once per executed connection, not once per batch.
            UIService.FrmMain.RefreshView(false);
            return result;
        }
    }
}
