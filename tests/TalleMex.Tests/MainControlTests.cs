using System.Linq;
using System.Runtime.CompilerServices;
using TalleMex.Controls;
using Xunit;

namespace TalleMex.Tests
{
    public class MainControlTests
    {
        // GadgetControl's constructor only sets its members to their defaults, but it stores a
        // WPF UserControl, which does not load here; an uninitialized object is the same state.
        private static GadgetControl Gadget(string id, string order)
        {
            GadgetControl gadgetControl = (GadgetControl)RuntimeHelpers.GetUninitializedObject(typeof(GadgetControl));
            gadgetControl.Id = id;
            gadgetControl.Order = order;
            return gadgetControl;
        }

        [Fact]
        public void GroupControlAdd_KeepsTheGadgetsOrder()
        {
            GroupControl groupControl = new GroupControl();

            Assert.False(groupControl.Add(null));
            foreach (GadgetControl gadgetControl in new[] { Gadget("a", "3"), Gadget("b", ""), Gadget("c", "1"), Gadget("d", "x"), Gadget("e", "3"), Gadget("f", "2") })
            {
                Assert.True(groupControl.Add(gadgetControl));
            }

            // Equal orders keep their arrival; a missing or non-numeric Order goes last.
            Assert.Equal(new[] { "c", "f", "a", "e", "b", "d" }, groupControl.GadgetControls.Select(g => g.Id));
        }

        [Fact]
        public void SendMsg_ReturnsFalseForAnIdThatNoGadgetHas()
        {
            GroupControl groupControl = new GroupControl();
            groupControl.Add(Gadget("0x0602", "1"));
            MainControl mainControl = new MainControl() { GroupControls = new[] { groupControl } };

            Assert.False(mainControl.SendMsg("0x0605", 1));
        }
    }
}
