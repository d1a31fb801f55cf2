/*
 * Checks the Windows Forms helpers: an EnumDropDown that lists the enum members a filter lets
 * through and maps its selection back to a member, and the Exceptional form and user control
 * hosting a combo box of CheckComboBoxItem entries.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class FormsTests
    {
        [Fact]
        public void EnumDropDownListsEnumerableFiltersAndSelectsByValue()
        {
            var coder = new EnumerabilityAttributeCoder();
            using (var dropDown = new EnumDropDown<ChannelFilter>(filter => coder.DecodeAttributeValue(filter)))
            {
                // Items show each member's description; AdHoc is left out because its
                // enumerability value is false.
                Assert.Equal(new[] { "Unfiltered", "CFC 10", "CFC 60", "CFC 180", "CFC 600", "CFC 1000" }, dropDown.Items.Cast<object>().Select(item => item.ToString()));
                Assert.Null(dropDown.SelectedEnum);
                dropDown.SelectedEnum = ChannelFilter.Class60;
                Assert.Equal(2, dropDown.SelectedIndex);
                Assert.Equal(ChannelFilter.Class60, dropDown.SelectedEnum);

                // Replacing EnumFilter rebuilds the list and drops the earlier selection.
                dropDown.EnumFilter = filter => filter == ChannelFilter.AdHoc;
                Assert.Equal("Custom", Assert.Single(dropDown.Items.Cast<object>()).ToString());
                Assert.Null(dropDown.SelectedEnum);
            }
        }

        [Fact]
        public void FormHostsTheControlsAndCheckItemsShowTheCaption()
        {
            using (var form = new ExceptionalForm())
            using (var combo = new ComboBox())
            {
                var control = new ExceptionalUserControl();
                control.Controls.Add(combo);
                form.Controls.Add(control);
                combo.Items.Add(new CheckComboBoxItem("first", true));
                form.Show();
                Assert.True(control.Visible);
                // The item's text in the combo is "Select Options", not the "first" it was built
                // with.
                Assert.Equal("Select Options", combo.GetItemText(combo.Items[0]));
                form.Close();
            }
        }
    }
}
