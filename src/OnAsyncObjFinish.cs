using UnityEngine;

namespace Resource
{
    /// <summary>
    /// Called by ObjectManager.InstantiateObjectAsync with the path, the new object and the three
    /// parameters the request carried.
    /// </summary>
    public delegate void OnAsyncObjFinish(string path, Object obj, object param1 = null, object param2 = null, object param3 = null);
}
