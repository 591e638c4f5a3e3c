namespace MelraRen
{
    /// <summary>
    /// Wraps a .NET value in a Java object, so it can ride in a marker's Tag and be read back.
    /// </summary>
    public class MyJavaConvert<T> : Java.Lang.Object
    {
        public MyJavaConvert(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
