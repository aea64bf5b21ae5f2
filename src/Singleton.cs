/// <summary>
/// A lazy singleton of a plain class: the first read of Instance creates the one object, and every
/// later read gives the same one.
/// </summary>
public class Singleton<T> where T : new()
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = new T();
            return instance;
        }
    }
}
