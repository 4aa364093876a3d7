/// <summary>
/// An event sent through AppEventDispatcher, identified by its name.
/// </summary>
public class AppEvent
{
    public string name;

    public AppEvent(string name)
    {
        this.name = name;
    }
}

/// <summary>
/// An event that carries data.
/// </summary>
public class AppEvent<T> : AppEvent
{
    public T data;

    public AppEvent(string name, T data) : base(name)
    {
        this.data = data;
    }
}
