/*
 * Defines Data, the item type with a single Name string that the combo box controls list.
 */
namespace ucNotebook.UserControls
{
    public class Data
    {
        public string Name { get; set; }
    }
}
