/*
 * Something the player's controls drive: the hero, or a machine the hero has climbed into. Each
 * pass starts with BeforeControlsDo, then the pressed controls, then DoControlledUpdate.
 */
public interface IPlayerControledObject
{
    void BeforeControlsDo();
    void DoControlledUpdate();
    void RunLeft(bool withMove = true);
    void RunRight(bool withMove = true);
    void LookUp();
    void LookDown();
    void Jump();
    void Fire();
    void DoAction();
    bool IsFireButtonAlwaysDoing();
}
