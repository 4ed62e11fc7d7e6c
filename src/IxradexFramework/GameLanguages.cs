/*
 * The languages the game's texts and button images come in. The chosen one is kept in
 * PlayerPrefs as its number.
 */
namespace IxradexFramework
{
    public enum GameLanguages
    {
        English,
        Russian,
    }
}
