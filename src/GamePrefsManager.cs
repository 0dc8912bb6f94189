/*
 * A class with no state and only an empty parameterless constructor.
 */
using UnityEngine;

public class GamePrefsManager
{
    public GamePrefsManager()
    {}
}
