/// <summary>
/// One shared instance of a plain class, made on first use.
/// </summary>
public static class Singleton<T> where T : new()
{
    public static T get { get; } = new T();
}
