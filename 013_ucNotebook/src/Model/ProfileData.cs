namespace ucNotebook.Model
{
    /// <summary>
    /// One entry of a profile, macro or shortcut list. CanSee is 1 for an entry that is shown.
    /// </summary>
    public class ProfileData
    {
        public string ProfileId { get; set; }
        public string Name { get; set; }
        public int CanSee { get; set; }
    }
}
