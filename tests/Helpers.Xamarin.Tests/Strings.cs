namespace Helpers.Xamarin.Tests
{
    /// <summary>
    /// The type whose resources TranslateExtension reads.
    /// </summary>
    public class Strings
    {
    }
}
