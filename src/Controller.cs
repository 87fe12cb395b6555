// The game's base of the controllers that show a screen's model: the screen hands its model on to Dispatch.
public abstract class Controller<T> : Controllable
{
    public virtual void Dispatch(T data)
    {
    }
}
