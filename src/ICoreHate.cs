/// <summary>
/// Contract over CoreSprite targets: FindOne, ForceChange and Remove edit entries, GetTarget reads
/// one, Update takes elapsed time.
/// </summary>
public interface ICoreHate
{
    bool FindOne(CoreSprite _target);
    void ForceChange(CoreSprite _target, float _change, bool delive);
    void Remove(CoreSprite _target);
    CoreSprite GetTarget();
    void Update(float _time);
    void ChangeTarget(CoreEngine coreEngine);
    int HaterCount();
    bool HaveHate();
    void OnGUI();
    void Reset();
}
