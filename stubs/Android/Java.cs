// Stand-in for Android (Mono.Android): Java.Lang.Object, the base of every bound Java object.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }
    }
}
