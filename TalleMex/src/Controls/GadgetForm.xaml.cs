/*
 * Drives the group page. ShowGadgetGroup rebuilds the button bar from the group that MainControl
 * holds at that index, then opens the group's remembered gadget through GadgetButtonExecute.
 * GadgetButtonExecute first hides the gadget now shown, using HideGadget and the group's stored
 * index. It then puts the new gadget's object in the area once, shows it, and only after that
 * moves the highlight and stores the new index. Each method catches and logs its exceptions, so a
 * bad index is logged rather than thrown.
 */
using System;
using System.Diagnostics;

using System.Windows.Controls;

namespace TalleMex.Controls
{
    /// <summary>
    /// The group page: a bar of GadgetButtons and the area that hosts the gadgets' controls.
    /// </summary>
    public partial class GadgetForm : UserControl
    {
        public GadgetForm()
        {
            InitializeComponent();
            // ListView's Row_Click reaches GadgetButtonExecute through this reference, so this
            // page must be built before a shortcut row is clicked.
            CommonTools.RootGadgetForm = this;
        }

        /// <summary>
        /// Fills the bar with the group's gadgets and shows the current one, unless it is a
        /// shortcut.
        /// </summary>
        public void ShowGadgetGroup(int groupIndex)
        {
            try
            {
                GroupControl groupControl = MainControl.Instance().GroupControls[groupIndex];

                // Clearing first keeps repeated calls from piling up buttons; the third argument
                // marks the button at the remembered position as chosen.
                GadgetButtonPanel.Children.Clear();
                for (int j = 0; j < groupControl.GadgetControls.Count; j++)
                {
                    GadgetButtonPanel.Children.Add(new GadgetButton(groupIndex, j, j == groupControl.gadgetIndex));
                }

                // The bound check covers an empty group, where count is 0 and gadgetIndex is 0,
                // and nothing opens. A shortcut at the remembered position is not started just by
                // opening the page.
                if (groupControl.gadgetIndex < groupControl.GadgetControls.Count &&
                    false == groupControl.GadgetControls[groupControl.gadgetIndex].IsShortcut)
                {
                    GadgetButtonExecute(groupIndex, groupControl.gadgetIndex);
                }
            }
            catch (Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetForm", "ShowGadgetGroup");
            }
        }

        /// <summary>
        /// A shortcut starts its program. A gadget replaces the one shown; on a failure the page
        /// stays as it was.
        /// </summary>
        public void GadgetButtonExecute(int groupIndex, int gadgetIndex)
        {
            try
            {
                GroupControl groupControl = MainControl.Instance().GroupControls[groupIndex];
                GadgetControl gadgetControl = groupControl.GadgetControls[gadgetIndex];

                if (true == gadgetControl.IsShortcut)
                {
                    Process.Start(gadgetControl.LinkPath);
                    return;
                }

                // The && short-circuits, so Initialize runs only for a gadget that was never
                // initialized.
                if (false == gadgetControl.IsGadgetInitialized && false == gadgetControl.Initialize())
                {
                    Logger.log_error("gadgetControl.Initialize() failed...", -1, "GadgetForm", "GadgetButtonExecute");
                    return;
                }

                // The gadget hidden is the one at the group's stored index; clicking the button of
                // the gadget already shown hides it and then shows it again.
                if (false == HideGadget(groupIndex, groupControl.gadgetIndex))
                {
                    Logger.log_error("HideGadget() failed...", -1, "GadgetForm", "GadgetButtonExecute");
                    return;
                }

                // Once added, the object stays in GadgetArea and later visits only call Show; the
                // check keeps it from being added twice, which WPF rejects for an element that
                // already has a parent.
                if (false == GadgetArea.Children.Contains(gadgetControl.GadgetObject))
                {
                    GadgetArea.Children.Add(gadgetControl.GadgetObject);
                }

                if (false == gadgetControl.Show())
                {
                    Logger.log_error("gadgetControl.Show() failed...", -1, "GadgetForm", "GadgetButtonExecute");
                    return;
                }

                // The cast holds because ShowGadgetForm's bar is filled only with GadgetButtons by
                // ShowGadgetGroup.
                for (int j = 0; j < GadgetButtonPanel.Children.Count; j++)
                {
                    ((GadgetButton)GadgetButtonPanel.Children[j]).SetIsChosen(j == gadgetIndex);
                }
                // The index is stored last, so it changes only after a successful show, and
                // ShowGadgetGroup reopens this gadget next time.
                groupControl.gadgetIndex = gadgetIndex;
            }
            catch (Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetForm", "GadgetButtonExecute");
            }
        }

        /// <summary>
        /// True for a shortcut or a gadget that was never initialized, which have nothing to hide.
        /// </summary>
        public bool HideGadget(int groupIndex, int gadgetIndex)
        {
            try
            {
                GroupControl groupControl = MainControl.Instance().GroupControls[groupIndex];
                // A position past the end, such as 0 in an empty group, has nothing to hide and
                // counts as success, so GadgetButtonExecute goes on.
                if (gadgetIndex >= groupControl.GadgetControls.Count)
                {
                    return true;
                }

                GadgetControl gadgetControl = groupControl.GadgetControls[gadgetIndex];
                if (true == gadgetControl.IsShortcut || false == gadgetControl.IsGadgetInitialized)
                {
                    return true;
                }
                return gadgetControl.Hide();
            }
            catch (Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetForm", "HideGadget");
                // An exception counts as a failure, which stops GadgetButtonExecute before it
                // shows another gadget.
                return false;
            }
        }
    }
}
