// Stand-in for Android (Mono.Android): Java.Lang.Object, the base of every bound Java object.
namespace Java.Lang
{
    public class Object
    {
    }
}
