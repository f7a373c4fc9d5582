// Stand-in for the share plug-in: prints what it would hand to the device's share sheet.
namespace BelroTo
{
    public static class SocialNetworks
    {
        public static void ShareURL(string title, string url)
        {
            System.Console.WriteLine("share: " + title.Trim() + " " + url);
        }
    }
}
