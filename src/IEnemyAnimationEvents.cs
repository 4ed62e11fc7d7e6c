/*
 * Animation events that an enemy receives from its animated child object.
 */
public interface IEnemyAnimationEvents
{
    void OnFireEnd();
}
