// Stand-in for Android (Mono.Android): Java.Lang.Object, the base of every bound Java object, and Java strings.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string text;

        public String(string text) { this.text = text; }

        public override string ToString() => text;
    }
}
