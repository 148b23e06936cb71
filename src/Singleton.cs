//-------------------------------------------------------------------
// Singleton of a plain class (not a MonoBehaviour), beside MonoSingleton.
//-------------------------------------------------------------------
/// <summary>
/// Created on first use with the parameterless constructor and kept for the whole run.
/// </summary>
public abstract class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
