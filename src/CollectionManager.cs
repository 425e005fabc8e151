/*
 * Records collected item ids for the current session and mirrors each one into the global list
 * held by GConfig. checkItemCollected reads either set, and clearCollection empties only the
 * session list.
 */
using UnityEngine;
using FrameWork;
using Game;
using System.Collections.Generic;


public class CollectionManager : Singleton<CollectionManager>
{
    private List<int> collections = new List<int>();

    protected CollectionManager()
    {
        init();
    }

    private void init()
    {

    }

    public void addCollection(int id)
    {
        // A duplicate only logs a warning; the global update and the takingItem reset below still
        // run.
        if (collections.Contains(id))
        {
            Debug.LogWarning("The item has collected");
        }
        else
        {
            collections.Add(id);
        }
        if (!Singleton<GConfig>.Instance.globalCollection.Contains(id))
        {
            Singleton<GConfig>.Instance.globalCollection.Add(id);
        }
        EventManager.getController<ItemController>().takingItem = false;
    }

    public void clearCollection()
    {
        if (null != this.collections)
        {
            this.collections.Clear();
        }
    }

    public List<int> getAllCollection()
    {
        // Returns the live list, so changes the caller makes alter this manager's state.
        return collections;
    }

    public bool checkItemCollected(int id, bool isGlobal)
    {
        if (isGlobal)
        {
            // 读取全局数据
            return Singleton<GConfig>.Instance.globalCollection.Contains(id);
        }
        else
        {
            return collections.Contains(id);
        }

    }
}
