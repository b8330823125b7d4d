/*
 * Lazily instantiates one Manager_Pool from the "panel/Manager_Pool" resource on the first
 * GetInstance call and exposes its SpawnPool.
 */
using UnityEngine;
public class Manager_Pool : MonoBehaviour
{
    private static Manager_Pool instance;

    public PathologicalGames.SpawnPool pool;

    public static Manager_Pool GetInstance()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<Manager_Pool>("panel/Manager_Pool"));
        }
        return instance;
    }
}
