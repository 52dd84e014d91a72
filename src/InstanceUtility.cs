using UnityEngine;

public class InstanceUtility : MonoBehaviour {

    /// <summary>
    /// 動態實例子物件，並取得某個元件
    /// </summary>
    /// <returns>The component.</returns>
    /// <param name="prefab">Prefab.</param>
    /// <param name="parent">Parent.</param>
    /// <typeparam name="Type">The 1st type parameter.</typeparam>
    public static Type GetInstance<Type>(GameObject prefab, Transform parent) where Type : Component {
        // The instance is created at the world origin and only then parented, so the local values
        // set below fully define its placement.
        GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Assigning parent keeps the world pose, so local scale, position and rotation must be
        // reset after this line, not before.
        instance.transform.parent = parent;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localEulerAngles = Vector3.zero;

        // Returns null when the prefab has no Type on its root object; the instance still exists
        // under the parent.
        return instance.GetComponent<Type>();
    }

    /// <summary>
    /// 動態實例子物件，並取得某個元件
    /// 可設定 Parent, Position, Scale, Rotation
    /// </summary>
    /// <returns>The component.</returns>
    /// <param name="prefab">Prefab.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="localPosition">Local position.</param>
    /// <param name="localScale">Local scale.</param>
    /// <param name="localEulerAngles">Local euler angles.</param>
    /// <typeparam name="Type">The 1st type parameter.</typeparam>
    public static Type GetInstance<Type>(GameObject prefab, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles) where Type : Component {
        // Same order as the overload above: parent first, then the caller's local values override
        // whatever the reparenting left behind.
        GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        instance.transform.parent = parent;
        instance.transform.localScale = localScale;
        instance.transform.localPosition = localPosition;
        instance.transform.localEulerAngles = localEulerAngles;

        return instance.GetComponent<Type>();
    }

    /// <summary>
    /// 透過路徑動態載入實例 Assets 內的檔案，
    /// 可設定 Parent, Position, Scale, Rotation
    /// </summary>
    /// <returns>The instance.</returns>
    /// <param name="loadPath">Load path.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="localPosition">Local position.</param>
    /// <param name="localScale">Local scale.</param>
    /// <param name="localEulerAngles">Local euler angles.</param>
    /// <typeparam name="Type">The 1st type parameter.</typeparam>
    public static Type LoadInstance<Type>(string loadPath, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles) where Type : Component {
        // Resources.Load yields null for a missing path, and Instantiate throws on a null
        // original, so that case never reaches the null check below.
        GameObject instance = Instantiate(Resources.Load(loadPath)) as GameObject;

        // The cast gives null when the loaded asset is not a GameObject.
        if(instance == null)
        {
            return default(Type);
        }

        instance.transform.parent = parent;
        instance.transform.localScale = localScale;
        instance.transform.localPosition = localPosition;
        instance.transform.localEulerAngles = localEulerAngles;

        return instance.GetComponent<Type>();
    }

    /// <summary>
    /// Loads with identity local transform: zero position and rotation, unit scale.
    /// </summary>
    public static Type LoadInstance<Type>(string loadPath, Transform parent) where Type : Component {
        return LoadInstance<Type>(loadPath, parent, Vector3.zero, Vector3.one, Vector3.zero);
    }
        
}
