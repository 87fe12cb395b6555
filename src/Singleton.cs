// The game's base of plain (non-component) singletons: one instance made on first use, initialized once.
public class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                ISingleton s = instance as ISingleton;
                if (s != null)
                {
                    s.Initialize();
                }
            }
            return instance;
        }
    }
}
