/*
 * Marks a store of achievement flags. AchieveModel and its subclasses define the members; nothing
 * uses the interface as a type.
 */
public interface IAchieveModel
{
}
