// Stand-in for Xam.Plugins.Clipboard (not served here): the clipboard keeps the text it was given.
namespace Plugin.Clipboard
{
    public interface IClipboard
    {
        void SetText(string text);

        string GetText();
    }

    public static class CrossClipboard
    {
        public static IClipboard Current { get; } = new Portapapeles();

        private sealed class Portapapeles : IClipboard
        {
            private string texto;

            public void SetText(string text) => texto = text;

            public string GetText() => texto;
        }
    }
}
