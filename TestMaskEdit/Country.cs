namespace TestMaskEdit
{
    /// <summary>
    /// One grid row: a country, its phone number and the mask that number is shown with.
    /// </summary>
    public class Country
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string PhoneMask { get; set; }
    }
}
