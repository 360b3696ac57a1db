/*
 * Holds the application tool add-ons registered at run time in a static list, wrapping each
 * interface in an ApplicationToolAddOn marked with whether it came from an add-on.
 */
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationToolManager
    {
        private static readonly List<ApplicationToolAddOn> applicationToolAddOns = new List<ApplicationToolAddOn>();

        public static void AddDefaultApplicationTools()
        {
        }

        /// <summary>
        /// Ignores null and empty-ID add-ons; repeats aren't checked, so one add-on can be added
        /// twice.
        /// </summary>
        public static void RegisterAddOn(IApplicationToolAddOn applicationToolAddOn, bool isAddOn)
        {
            if (applicationToolAddOn == null || applicationToolAddOn.AddOnID == Guid.Empty)
            {
                return;
            }

            ApplicationToolAddOn toolAddon = new ApplicationToolAddOn(applicationToolAddOn);
            toolAddon.IsAddOn = isAddOn;
            applicationToolAddOns.Add(toolAddon);
        }
    }
}
