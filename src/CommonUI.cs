using UnityEngine;

/// <summary>
/// UI and prefab helpers. Prefabs load from Resources: UI under "UI/", bundles as folders, skin
/// models under "Characters/".
/// </summary>
public static class CommonUI
{
    /// <summary>
    /// Instantiates the UI prefab named prefabName (default: T's name), under parent when given.
    /// Null when there is no such prefab.
    /// </summary>
    public static T createUI<T>(string prefabName = null, GameObject parent = null) where T : Component
    {
        var prefab = Resources.Load("UI/" + (prefabName ?? typeof(T).Name)) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        var obj = Object.Instantiate(prefab);
        if (parent != null)
        {
            addChild(parent, obj);
        }
        return obj.GetComponent<T>();
    }

    public static GameObject loadPrefabFromAssetBundle(string bundle, string name)
    {
        return Resources.Load(bundle + "/" + name) as GameObject;
    }

    public static GameObject loadCharacterModelFromAssetBundle(int skinId)
    {
        return Resources.Load("Characters/" + skinId) as GameObject;
    }

    /// <summary>
    /// Puts child under parent, at the parent's origin.
    /// </summary>
    public static void addChild(GameObject parent, GameObject child)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
    }

    public static bool isObjectInView(GameObject obj)
    {
        Vector3 vp = Camera.main.WorldToViewportPoint(obj.transform.position);
        return vp.z > 0f && vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f;
    }

    /// <summary>
    /// Keeps the UI object over the target's place on screen, every frame until either is gone.
    /// </summary>
    public static void uiFollowObj(GameObject ui, GameObject target)
    {
        ui.AddComponent<FollowObj>().target = target;
    }

    public class FollowObj : MonoBehaviour
    {
        public GameObject target;

        void LateUpdate()
        {
            if (target == null)
            {
                return;
            }
            // The same placement as UIEdgeOfScreen: viewport offset from the centre times the UI size.
            Vector3 vp = Camera.main.WorldToViewportPoint(target.transform.position);
            float uiHeight = UIRoot.list[0].activeHeight;
            transform.localPosition = new Vector3((vp.x - 0.5f) * uiHeight * UICamera.mainCamera.aspect, (vp.y - 0.5f) * uiHeight, 0f);
        }
    }
}
