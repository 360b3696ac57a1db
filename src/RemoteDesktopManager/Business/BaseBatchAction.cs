/*
 * Base class for batch actions run over a set of connections. The expected flow is: call Setup
 * once with the selected connections to get a parameter object. Then, for each connection, call
 * CanExecute and, if it returns true, call Execute with that parameter. Finally, call Commit with
 * the collected results. The defaults here execute nothing and show the results through UIService.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BaseBatchAction
    {
        /// <summary>
        /// Both images start with the same resource, and subclasses replace them through the
        /// protected setters.
        /// </summary>
        private Image largeImage = ImageResources.RibbonEditBatchLarge;
        private Image smallImage = ImageResources.RibbonEditBatchLarge;

        public virtual BatchActionCategory Category
        {
            get
            {
                return BatchActionCategory.General;
            }
        }

        public Image LargeImage
        {
            get { return largeImage; }
            protected set { largeImage = value; }
        }

        public virtual string Name
        {
            get
            {
                return null;
            }
        }

        public Image SmallImage
        {
            get { return smallImage; }
            protected set { smallImage = value; }
        }

        /// <summary>
        /// Defaults to false, so an action that does not override this is skipped for every
        /// connection.
        /// </summary>
        public virtual bool CanExecute(Connection connection, BatchActionParameter parameter)
        {
            return false;
        }

        /// <summary>
        /// Overrides that do not call the base skip the results display.
        /// </summary>
        public virtual void Commit(BatchActionResults batchActionResults)
        {
            UIService.ShowBatchActionResults(batchActionResults);
        }

        public virtual BatchActionResult Execute(Connection connection, BatchActionParameter parameter)
        {
            return null;
        }

        /// <summary>
        /// The default returns an empty parameter without prompting, so actions that need no input
        /// can leave this alone.
        /// </summary>
        public virtual BatchActionParameter Setup(Connection[] connections)
        {
            return new BatchActionParameter();
        }
    }
}
