using UnityEngine;

/// <summary>
/// Sits on the UI canvas and finds its panels, shown or hidden.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager ins;

    private void Awake()
    {
        ins = this;
    }

    public T GetPanel<T>() where T : BasePanel
    {
        return GetComponentInChildren<T>(true);
    }

    public bool IsExistPanel<T>() where T : BasePanel
    {
        T panel = GetPanel<T>();
        return panel != null && panel.gameObject.activeInHierarchy;
    }
}
