// Stand-in for Unity's UnityEngine.TextAsset: a text or binary file's content. Asset loaders make one
// from text or from bytes; text reads the bytes as UTF-8 and bytes give the text's UTF-8 form.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text ?? "");
        }

        public TextAsset(byte[] bytes)
        {
            content = bytes ?? new byte[0];
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return (byte[])content.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
