/// <summary>
/// Abstract base requiring each platform subclass to supply initialization, login and a login-state
/// flag.
/// </summary>
public abstract class PlatformManager {

    protected PlatformManager() {

    }

    protected abstract void Init();

    protected abstract void Login();

    protected abstract bool IsLogined { get; }
}
