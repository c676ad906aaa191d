/// <summary>
/// Contract with Start, Update taking deltaTime, End, and IsFinished returning a bool.
/// </summary>
public interface IProcess
{
    void Start();
    void Update(float deltaTime);
    void End();
    bool IsFinished();
}
