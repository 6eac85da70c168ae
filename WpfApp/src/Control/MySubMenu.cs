namespace WpfApp.Control
{
    /// <summary>
    /// An entry of a submenu: an IconComboBoxItem hung under another one by SetOpenMenu, which
    /// makes that one its ParentMenu.
    /// </summary>
    public class MySubMenu : IconComboBoxItem
    {
    }
}
