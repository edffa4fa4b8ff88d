using System;
using System.Collections.Generic;

namespace TalleMex.Controls
{
    /// <summary>
    /// One group of the main menu, read from [Group_id] of AppSetup.ini, with its gadgets and
    /// shortcuts in their Order.
    /// </summary>
    class GroupControl
    {
        public GroupControl()
        {
            Id = null;
            Caption = null;
            IconPath = null;
            Tooltip = null;

            GadgetControls = new List<GadgetControl>();
            gadgetIndex = 0;
        }

        /// <summary>
        /// Inserts after every gadget whose Order is not greater. A missing or non-numeric Order
        /// goes after the others.
        /// </summary>
        public bool Add(GadgetControl gadgetControl)
        {
            if (null == gadgetControl)
            {
                Logger.log_error("gadgetControl is null...", -1, "GroupControl", "Add");
                return false;
            }

            int order = GetOrder(gadgetControl);
            int index = GadgetControls.Count;
            while (index > 0 && GetOrder(GadgetControls[index - 1]) > order)
            {
                index--;
            }
            GadgetControls.Insert(index, gadgetControl);
            return true;
        }

        private static int GetOrder(GadgetControl gadgetControl)
        {
            int order;
            if (false == Int32.TryParse(gadgetControl.Order, out order))
            {
                return Int32.MaxValue;
            }
            return order;
        }

        #region Properties

        /// <summary>
        /// group id, the value in [GroupOrder]
        /// </summary>
        public string Id { set; get; }

        public string Caption { set; get; }

        /// <summary>
        /// icon path relative to RootPath
        /// </summary>
        public string IconPath { set; get; }

        public string Tooltip { set; get; }

        /// <summary>
        /// gadgets and shortcuts of the group, by position
        /// </summary>
        public List<GadgetControl> GadgetControls { set; get; }

        /// <summary>
        /// position of the gadget that the group page shows
        /// </summary>
        public Int32 gadgetIndex { set; get; }
        #endregion
    }
}
