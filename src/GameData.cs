/*
 * An empty class whose only constructor does nothing.
 */
using UnityEngine;

public class GameData{
    

#region Constructor
    public GameData()
    {

    }
    #endregion
}
