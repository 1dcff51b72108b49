namespace TELTATRO.LiveHelpFlareIntegrationKit
{
    /// <summary>
    /// The kit's string table. Each string has a fixed id; the text given with it is the one shown.
    /// </summary>
    internal static class S
    {
        public static string Get(int id, string text)
        {
            return text;
        }
    }
}
