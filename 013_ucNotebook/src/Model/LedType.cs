namespace ucNotebook.Model
{
    /// <summary>
    /// One effect button of the RGB pages: its name and the images for normal, pressed and hover.
    /// </summary>
    public class LedType
    {
        public string Name { get; set; }
        public string PictureIcon { get; set; }
        public string PictureIconClick { get; set; }
        public string PictureIconHover { get; set; }
    }
}
